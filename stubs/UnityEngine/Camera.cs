// Stand-in for the Unity engine's Camera: orthographic and perspective projections between the
// world, the viewport and the stand-in screen. Nothing is rendered (see ScreenPrint.cs).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;

        /// <summary>
        /// Read-only here and always the screen's width over height, while Unity's aspect can also
        /// be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        public static Camera[] allCameras
        {
            get { return Engine.SceneComponents<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (halfH == 0f) halfH = 1e-6f;
            return new Vector3((v.x / (halfH * aspect) + 1f) * 0.5f, (v.y / halfH + 1f) * 0.5f, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var v = new Vector3((position.x * 2f - 1f) * halfH * aspect, (position.y * 2f - 1f) * halfH, position.z);
            return transform.position + transform.rotation * v;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, direction);
        }

        /// <summary>Whether a world point lies in this camera's view and its layer is drawn by it.</summary>
        internal bool Sees(Vector3 world, int layer)
        {
            if ((cullingMask & (1 << layer)) == 0) return false;
            Vector3 v = WorldToViewportPoint(world);
            return v.z >= nearClipPlane && v.z <= farClipPlane
                && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
    }
}
