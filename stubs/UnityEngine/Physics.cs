// Plain stand-in for the Unity engine (UnityEngine): Physics, the step that moves rigidbodies, sends the collision and trigger messages and pushes bodies out of fixed solid colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        class Pair
        {
            public Collider a, b;
            public bool? was;
        }

        static List<Pair> touching = new List<Pair>();

        public static void Simulate(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null)
                {
                    // A body here moves only by its current velocity: no gravity, drag or other
                    // forces are applied, unlike Unity, where a rigidbody falls under gravity by
                    // default.
                    go.transform.position += body.velocity * dt;
                }
                foreach (Component c in go.m_Components)
                {
                    if (c is Collider collider && Engine.Alive(collider))
                    {
                        colliders.Add(collider);
                    }
                }
            }

            List<Pair> pairs = new List<Pair>(touching);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (State(colliders[i], colliders[j]) != null && Find(colliders[i], colliders[j]) == null)
                    {
                        pairs.Add(new Pair { a = colliders[i], b = colliders[j] });
                    }
                }
            }

            touching = new List<Pair>();
            foreach (Pair pair in pairs)
            {
                // Checked now, not before: an earlier message may have destroyed a side or turned it off.
                bool? now = State(pair.a, pair.b);
                if (pair.was != null && pair.was != now)
                {
                    Send(pair, pair.was.Value, "Exit");
                }
                if (now != null)
                {
                    Send(pair, now.Value, pair.was == now ? "Stay" : "Enter");
                    touching.Add(new Pair { a = pair.a, b = pair.b, was = now });
                }
            }

            // a body does not sink into a solid collider that nothing moves: it is pushed back out
            foreach (Pair pair in touching)
            {
                // Only a rigidbody touching a collider without a body is pushed back, so two
                // rigidbodies pass through each other; Unity also separates two dynamic bodies.
                if (pair.was == false)
                {
                    PushOut(pair.a, pair.b);
                    PushOut(pair.b, pair.a);
                }
            }
        }

        static void PushOut(Collider mover, Collider wall)
        {
            Rigidbody body = mover.Body;
            if (body == null || wall.Body != null || !Engine.IsLive(mover) || !Engine.IsLive(wall))
            {
                return;
            }
            Vector3 normal = Contact(mover, wall).normal, apart = mover.transform.position - wall.transform.position;
            Vector3 reach = mover.Extents + wall.Extents;
            float depth = normal.x != 0 ? reach.x - System.Math.Abs(apart.x) : reach.z - System.Math.Abs(apart.z);
            if (depth > 0)
            {
                body.transform.position += normal * depth;
            }
        }

        static Pair Find(Collider a, Collider b)
        {
            foreach (Pair pair in touching)
            {
                if ((ReferenceEquals(pair.a, a) && ReferenceEquals(pair.b, b)) || (ReferenceEquals(pair.a, b) && ReferenceEquals(pair.b, a)))
                {
                    return pair;
                }
            }
            return null;
        }

        // null when the two do not touch (or may not), else whether it is a trigger contact.
        static bool? State(Collider a, Collider b)
        {
            if (!Engine.IsLive(a) || !Engine.IsLive(b) || !Overlap(a, b))
            {
                return null;
            }
            Rigidbody bodyA = a.Body, bodyB = b.Body;
            if ((bodyA == null && bodyB == null) || ReferenceEquals(bodyA, bodyB)
                || (bodyA != null && !bodyA.detectCollisions) || (bodyB != null && !bodyB.detectCollisions))
            {
                return null;
            }
            return a.isTrigger || b.isTrigger;
        }

        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
            if (sa != null && sb != null)
            {
                float reach = sa.radius + sb.radius;
                return SqrDistance(a.transform.position, b.transform.position) < reach * reach;
            }
            if (sa != null || sb != null)
            {
                SphereCollider sphere = sa ?? sb;
                Collider box = sa != null ? b : a;
                Vector3 c = sphere.transform.position, bc = box.transform.position, h = box.Extents;
                Vector3 closest = new Vector3(Clamp(c.x, bc.x - h.x, bc.x + h.x), Clamp(c.y, bc.y - h.y, bc.y + h.y), Clamp(c.z, bc.z - h.z, bc.z + h.z));
                return SqrDistance(c, closest) < sphere.radius * sphere.radius;
            }
            // Every collider that is not a sphere is tested as a box aligned to the world axes,
            // ignoring rotation, whereas Unity turns a BoxCollider with its transform and gives
            // other shapes their own tests.
            Vector3 ca = a.transform.position, cb = b.transform.position, ha = a.Extents, hb = b.Extents;
            return System.Math.Abs(ca.x - cb.x) < ha.x + hb.x && System.Math.Abs(ca.y - cb.y) < ha.y + hb.y
                && System.Math.Abs(ca.z - cb.z) < ha.z + hb.z;
        }

        // The contact as seen from a: the normal points from b toward a, flat (y 0).
        static ContactPoint Contact(Collider a, Collider b)
        {
            Vector3 ca = a.transform.position, cb = b.transform.position, ha = a.Extents, hb = b.Extents;
            ContactPoint contact = new ContactPoint();
            float dx = ca.x - cb.x, dz = ca.z - cb.z;
            if (a is SphereCollider && b is SphereCollider && dx * dx + dz * dz > 0)
            {
                float length = (float)System.Math.Sqrt(dx * dx + dz * dz);
                contact.normal = new Vector3(dx / length, 0, dz / length);
            }
            else if (ha.x + hb.x - System.Math.Abs(dx) < ha.z + hb.z - System.Math.Abs(dz))
            {
                contact.normal = new Vector3(dx >= 0 ? 1 : -1, 0, 0);
            }
            else
            {
                contact.normal = new Vector3(0, 0, dz >= 0 ? 1 : -1);
            }
            return contact;
        }

        // Each side's collider object and, when different, its rigidbody's object hear about the other side.
        static void Send(Pair pair, bool trigger, string phase)
        {
            Tell(pair.a, pair.b, trigger, phase);
            Tell(pair.b, pair.a, trigger, phase);
        }

        static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            if (!Engine.IsLive(self))
            {
                return;
            }
            object message = other;
            if (!trigger)
            {
                Rigidbody otherBody = other.Body;
                Collision collision = new Collision();
                collision.collider = other;
                collision.gameObject = otherBody != null ? otherBody.gameObject : other.gameObject;
                collision.contacts = phase == "Exit" ? new ContactPoint[0] : new[] { Contact(self, other) };
                message = collision;
            }
            string method = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Rigidbody body = self.Body;
            Deliver(self.gameObject, method, message);
            if (body != null && !ReferenceEquals(body.gameObject, self.gameObject))
            {
                Deliver(body.gameObject, method, message);
            }
        }

        static void Deliver(GameObject receiver, string method, object message)
        {
            foreach (Component component in receiver.m_Components.ToArray())
            {
                Engine.Call(component, method, message);
            }
        }

        static float SqrDistance(Vector3 p, Vector3 q)
        {
            return (p.x - q.x) * (p.x - q.x) + (p.y - q.y) * (p.y - q.y) + (p.z - q.z) * (p.z - q.z);
        }

        static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}
