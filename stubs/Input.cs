// Stand-in for the Unity engine: touch input set by the host, a fixed screen, the camera's screen/world mapping.

namespace UnityEngine
{
    public static class Input
    {
        static bool pressed;   // button 0, the only one

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// The button argument is ignored, so every index reads the one flag; Unity reports each
        /// mouse button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => pressed;

        public static void SetMouseButton(int button, bool down) => pressed = down;

        public static void Reset()
        {
            mousePosition = Vector3.zero;
            pressed = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed; Unity reports the real display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // One screen pixel is 0.05 world units around the camera position; the camera's rotation is ignored.
    public class Camera : Behaviour
    {
        const float Unit = 0.05f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - Screen.width / 2f) * Unit, p.y + (v.y - Screen.height / 2f) * Unit, p.z + v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3((v.x - p.x) / Unit + Screen.width / 2f, (v.y - p.y) / Unit + Screen.height / 2f, v.z - p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 v) => new Vector3(v.x / Screen.width, v.y / Screen.height, v.z);

        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }
    }
}
