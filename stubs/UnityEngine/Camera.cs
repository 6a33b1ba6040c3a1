// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: the camera, a plain pinhole camera at
// transform.position looking along transform.rotation with a vertical field of view over the whole screen. Screen and viewport
// points have their origin at the bottom left, and their z is the distance along the camera's forward axis, as in Unity.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera; null when there is none.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        private float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            Quaternion rotation = transform.rotation;
            float z = Vector3.Dot(d, rotation * Vector3.forward);
            float depthScale = Math.Abs(z) < 1e-7f ? 1e-7f : z;
            float x = Vector3.Dot(d, rotation * Vector3.right) / (depthScale * TanHalfFov * aspect);
            float y = Vector3.Dot(d, rotation * Vector3.up) / (depthScale * TanHalfFov);
            return new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        /// <summary>The world point z units in front of the camera that shows at this viewport point.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + ViewDirection(position) * position.z;

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>The ray from the near plane through this viewport point, as Unity casts it.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 direction = ViewDirection(position);
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

        // The direction through a viewport point, scaled so that its forward component is 1.
        private Vector3 ViewDirection(Vector3 viewport)
        {
            Quaternion rotation = transform.rotation;
            float x = (viewport.x * 2f - 1f) * TanHalfFov * aspect;
            float y = (viewport.y * 2f - 1f) * TanHalfFov;
            return rotation * new Vector3(x, y, 1f);
        }
    }
}
