using System.Collections.Generic;
using UnityEngine;

namespace Survival.Helpers
{
    /// <summary>
    /// Finds what the player aims at: casts from the main camera through the screen centre and
    /// returns the component T of the object hit (null when none).
    /// </summary>
    public class Caster
    {
        /// <summary>
        /// RADIUS of the sphere cast, so small objects are hit without exact aiming.
        /// </summary>
        public const float RADIUS = 0.5f;

        public T Cast<T>(float distance, LayerMask mask) where T : class
        {
            if (Physics.Raycast(CentreRay(), out var hit, distance, mask))
            {
                return hit.collider.GetComponent<T>();
            }

            return null;
        }

        /// <summary>
        /// A ray first, then a sphere of RADIUS swept along it: the nearest T within reach.
        /// </summary>
        public T SphereCast<T>(float distance, LayerMask mask) where T : class
        {
            var hit = Cast<T>(distance, mask);
            if (hit != null)
            {
                return hit;
            }

            var ray = CentreRay();
            var all = SphereCastAll<T>(ray.origin, ray.direction, distance, RADIUS, mask);
            return all.Count > 0 ? all[0] : null;
        }

        /// <summary>
        /// Every T whose collider comes within radius of the segment from origin along direction
        /// for distance, nearest along the segment first.
        /// </summary>
        public List<T> SphereCastAll<T>(Vector3 origin, Vector3 direction, float distance, float radius, int mask)
            where T : class
        {
            var dir = direction.normalized;
            var found = new List<KeyValuePair<float, T>>();
            var colliders = Physics.OverlapSphere(origin + dir * (distance * 0.5f), distance * 0.5f + radius, mask);
            foreach (var collider in colliders)
            {
                // The collider's surface point nearest the segment, then its distance to it.
                var along = Mathf.Clamp(Vector3.Dot(collider.bounds.center - origin, dir), 0f, distance);
                var surface = collider.ClosestPoint(origin + dir * along);
                along = Mathf.Clamp(Vector3.Dot(surface - origin, dir), 0f, distance);
                if ((surface - (origin + dir * along)).magnitude > radius)
                {
                    continue;
                }

                var component = collider.GetComponent<T>();
                if (component != null)
                {
                    found.Add(new KeyValuePair<float, T>(along, component));
                }
            }

            found.Sort((a, b) => a.Key.CompareTo(b.Key));
            return found.ConvertAll(p => p.Value);
        }

        private static Ray CentreRay()
        {
            return Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
        }
    }
}
