// Plain stand-in for the Unity engine (UnityEngine): Camera, a top-down orthographic view (screen right = +x, up = +z).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        /// <summary>
        /// Unlike Unity, this ignores the camera's rotation and projection, so every ray points
        /// straight down from the camera's height.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            Vector3 eye = transform.position;
            float x = eye.x + (screenPoint.x - Screen.width / 2f) * UnitsPerPixel;
            float z = eye.z + (screenPoint.y - Screen.height / 2f) * UnitsPerPixel;
            return new Ray(new Vector3(x, eye.y, z), new Vector3(0, -1, 0));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - eye.x) / UnitsPerPixel,
                Screen.height / 2f + (position.z - eye.z) / UnitsPerPixel, eye.y - position.y);
        }
    }
}
