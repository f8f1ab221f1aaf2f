// Plain stand-in for the Unity engine (UnityEngine): Rigidbody, a body that moves by its velocity.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool detectCollisions = true;
    }
}
