// Stand-in for Unity's engine (UnityEngine): Camera with an orthographic screen<->world mapping, Screen (a 1080x1920
// portrait phone) and Input (pointer state the Host sets).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>The first enabled, active camera tagged (or named) MainCamera, else any enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.CompareTag("MainCamera") || c.name == "MainCamera" || c.name == "Main Camera") return c;
                    any ??= c;
                }
                return any;
            }
        }

        // Orthographic: the view is 2*orthographicSize world units tall, centred on the camera.
        float UnitsPerPixel => 2f * orthographicSize / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
    }

    public static class Input
    {
        /// <summary>Pointer position in pixels; the Host sets it when it stands for a touch.</summary>
        public static Vector3 mousePosition { get; set; }
    }
}
