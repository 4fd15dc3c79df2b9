// Stand-in for Unity's Camera (UnityEngine): holds its settings; nothing is rendered.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Color backgroundColor { get; set; } = Color.black;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * rect.width); } }
        public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * rect.height); } }
        /// <summary>
        /// Always worked out from the pixel size and cannot be set here, unlike Unity, where a set
        /// aspect stays in force until ResetAspect.
        /// </summary>
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // The view's half extents at one unit ahead (perspective) or in units (orthographic).
        private Vector2 HalfView(float depth)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
            return new Vector2(h * aspect, h);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformDirection(position - transform.position);
            Vector2 half = HalfView(p.z);
            float x = half.x == 0f ? 0.5f : p.x / (2f * half.x) + 0.5f;
            float y = half.y == 0f ? 0.5f : p.y / (2f * half.y) + 0.5f;
            return new Vector3(x, y, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            float x = pixelWidth == 0 ? 0f : (position.x - rect.x * Screen.width) / pixelWidth;
            float y = pixelHeight == 0 ? 0f : (position.y - rect.y * Screen.height) / pixelHeight;
            return new Vector3(x, y, position.z);
        }
        // The ray starts on the near plane and goes through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            Vector2 half = HalfView(1f);
            Vector2 offset = new Vector2((v.x - 0.5f) * 2f * half.x, (v.y - 0.5f) * 2f * half.y);
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.TransformDirection(new Vector3(offset.x, offset.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            Vector3 dir = transform.TransformDirection(new Vector3(offset.x, offset.y, 1f));
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
