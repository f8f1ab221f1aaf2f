// Plain stand-in for the Unity engine (UnityEngine): Collider, BoxCollider and SphereCollider (axis-aligned, scale and rotation ignored).
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract Vector3 Extents { get; }

        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance = Hit(ray);
            if (distance < 0 || distance > maxDistance)
            {
                return false;
            }
            // Only point is filled in here, while Unity also sets distance, normal and collider in
            // the hit.
            hitInfo.point = ray.origin + ray.direction * distance;
            return true;
        }

        // Distance along the ray to the surface where it enters, or -1 (missed, or the origin is inside).
        internal virtual float Hit(Ray ray)
        {
            // The shape is centred on the transform position here, while Unity's colliders also
            // add their own center offset.
            Vector3 c = transform.position, h = Extents;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z };
            float[] hi = { c.x + h.x, c.y + h.y, c.z + h.z };
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            if (near > far || near < 0)
            {
                return -1;
            }
            return near;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 Extents
        {
            get { return size * 0.5f; }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Extents
        {
            get { return new Vector3(radius, radius, radius); }
        }

        internal override float Hit(Ray ray)
        {
            Vector3 c = transform.position, m = ray.origin - c, d = ray.direction;
            float b = m.x * d.x + m.y * d.y + m.z * d.z;
            float disc = b * b - (m.x * m.x + m.y * m.y + m.z * m.z - radius * radius);
            if (disc < 0)
            {
                return -1;
            }
            float t = -b - (float)System.Math.Sqrt(disc);
            if (t < 0)
            {
                return -1;
            }
            return t;
        }
    }
}
