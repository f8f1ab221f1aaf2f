// Plain stand-in for the Unity engine (UnityEngine): Time, simulated in steps of Engine.FixedStep.
namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.s_Now; }
        }

        public static float deltaTime
        {
            get { return Engine.FixedStep; }
        }

        public static float fixedDeltaTime
        {
            get { return Engine.FixedStep; }
        }
    }
}
