// Plain stand-in for the Unity engine: the camera, a pinhole camera with a vertical field of view of 60 degrees over the screen.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;
        private static readonly float TanHalfFov = (float)Math.Tan(Math.PI / 6.0);

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera; null when there is none.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cameras = Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cameras.FirstOrDefault();
            }
        }

        private static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            Quaternion rotation = transform.rotation;
            float z = Vector3.Dot(d, rotation * Vector3.forward);
            float depthScale = Math.Abs(z) < 1e-7f ? 1e-7f : z;
            float x = Vector3.Dot(d, rotation * Vector3.right) / (depthScale * TanHalfFov * Aspect);
            float y = Vector3.Dot(d, rotation * Vector3.up) / (depthScale * TanHalfFov);
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, z);
        }

        /// <summary>The ray from the near plane through this screen point, as Unity casts it.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = (position.x / Screen.width * 2f - 1f) * TanHalfFov * Aspect;
            float y = (position.y / Screen.height * 2f - 1f) * TanHalfFov;
            Vector3 direction = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + direction * NearClipPlane, direction);
        }
    }
}
