// Plain stand-in for the Unity engine (UnityEngine): Collision (what OnCollision* receives) and ContactPoint.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }
}
