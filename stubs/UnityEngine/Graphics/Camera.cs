// Stand-in for the Unity engine's Camera: real perspective projection maths between world, viewport
// and screen space (Screen.width x Screen.height), using the camera's position and rotation.
// Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Camera can also be orthographic; this stub has only perspective projection, so every
    /// mapping below uses fieldOfView.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        private float? m_Aspect;

        public float aspect
        {
            get => m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f);
            set => m_Aspect = value;
        }

        /// <summary>
        /// Unity scales this by the camera's normalized viewport rect; this stub has no such rect
        /// and always covers the whole Screen.width by Screen.height.
        /// </summary>
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;

        // Enabled cameras on active objects.
        public static Camera[] allCameras
        {
            get
            {
                var result = new List<Camera>();
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.activeInHierarchy) result.Add(camera);
                }
                return result.ToArray();
            }
        }

        // Half the view's height and width at distance 1.
        private void HalfExtents(out float halfWidth, out float halfHeight)
        {
            halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            HalfExtents(out float hw, out float hh);
            return new Vector3(0.5f + local.x / (local.z * hw) * 0.5f, 0.5f + local.y / (local.z * hh) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfExtents(out float hw, out float hh);
            var local = new Vector3((position.x - 0.5f) * 2f * hw * position.z, (position.y - 0.5f) * 2f * hh * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        // The ray starts on the near clip plane and goes away from the camera through the point.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = origin - transform.position;
            return new Ray(origin, direction);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
