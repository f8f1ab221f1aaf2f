// Plain stand-in for the Unity engine (UnityEngine): ConfigurableJoint and its motion kinds (recorded only).
namespace UnityEngine
{
    public enum ConfigurableJointMotion
    {
        Locked,
        Free
    }

    public class ConfigurableJoint : Component
    {
        public ConfigurableJointMotion yMotion = ConfigurableJointMotion.Free;
    }
}
