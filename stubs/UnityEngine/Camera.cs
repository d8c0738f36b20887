// Stand-in for Unity's Camera: screen/world conversions with plain orthographic or perspective maths; nothing is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

        /// <summary>Half the view's height and width at one unit in front of the camera (or at any distance when orthographic).</summary>
        Vector2 HalfSize()
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        Vector2 Ndc(Vector3 screen)
        {
            return new Vector2(screen.x / Screen.width * 2f - 1f, screen.y / Screen.height * 2f - 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 n = Ndc(position), half = HalfSize();
            if (orthographic)
                return new Ray(transform.position + transform.rotation * new Vector3(n.x * half.x, n.y * half.y, 0f), transform.forward);
            return new Ray(transform.position, transform.rotation * new Vector3(n.x * half.x, n.y * half.y, 1f));
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 n = Ndc(position), half = HalfSize();
            float scale = orthographic ? 1f : position.z;
            return transform.position + transform.rotation * new Vector3(n.x * half.x * scale, n.y * half.y * scale, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfSize();
            float scale = orthographic || local.z == 0f ? 1f : local.z;
            float nx = local.x / scale / half.x, ny = local.y / scale / half.y;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }
}
