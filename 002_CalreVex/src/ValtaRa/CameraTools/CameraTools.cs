using UnityEngine;

namespace ValtaRa.CameraTools
{
    public static class CameraTools
    {
        /// <summary>
        /// The world-space rectangle the main camera shows; empty without a main camera.
        /// </summary>
        public static Rect GetScreenRect()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return new Rect(0f, 0f, 0f, 0f);
            Vector3 min = camera.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
            Vector3 max = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth, camera.pixelHeight, 0f));
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }
}
