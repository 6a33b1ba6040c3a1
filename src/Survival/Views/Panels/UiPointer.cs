using UnityEngine;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD pointer at the screen centre, and the camera's world to screen projection the
    /// markers are placed by.
    /// </summary>
    public class UiPointer
    {
        public Vector3 UiPosition
        {
            get { return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return Camera.main.WorldToScreenPoint(position);
        }

        /// <summary>
        /// Clamps each axis between the matching axes of min and max.
        /// </summary>
        public static Vector3 ClampVector(Vector3 v, Vector3 min, Vector3 max)
        {
            return new Vector3(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y), Mathf.Clamp(v.z, min.z, max.z));
        }
    }
}
