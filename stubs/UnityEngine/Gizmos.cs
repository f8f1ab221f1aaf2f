// Plain stand-in for the Unity engine (UnityEngine): Gizmos, drawn only in the editor, so nothing is drawn or recorded.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }
}
