// Plain stand-in for the Unity engine (UnityEngine): Ray and RaycastHit.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            float length = (float)System.Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
            this.origin = origin;
            // Unity gives a zero direction when its length is at most 1e-5; this stub scales any
            // nonzero length to one.
            this.direction = length > 0 ? direction * (1f / length) : direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }
}
