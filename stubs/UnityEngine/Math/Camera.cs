// Stand-in for UnityEngine.Camera and Screen: a camera holds its values and renders nothing; its point
// conversions are a plain orthographic mapping over the screen size (camera rotation is ignored).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The camera tagged "MainCamera", else the first enabled camera in the scene.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
        /// <summary>
        /// Setting aspect is ignored here, unlike Unity, where a set value overrides the ratio
        /// until reset; the ratio always comes from pixelWidth and pixelHeight.
        /// </summary>
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } set { } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2f * orthographicSize * aspect) + 0.5f,
                (position.y - p.y) / (2f * orthographicSize) + 0.5f, position.z - p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2f * orthographicSize * aspect,
                p.y + (position.y - 0.5f) * 2f * orthographicSize, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        /// <summary>
        /// The orthographic flag is ignored: each ray starts on the near plane and runs along world
        /// +z, where Unity fans the rays out for a perspective camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), Vector3.forward);
        }
    }

    public static class Screen
    {
        // Settable so tests can try other screen shapes.
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 326f;
    }
}
