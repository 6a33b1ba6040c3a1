using System;
using UnityEngine;

namespace DefaultNamespace.Survival.Islands.View
{
    /// <summary>
    /// The boat that takes the player to an island: Sail runs the trip's distance down at Speed
    /// units a second (game time) and calls back on arrival. One trip at a time.
    /// </summary>
    public class Boat : MonoBehaviour
    {
        public float Speed = 3f;

        private float _remaining;
        private Action _onArrive;

        public bool IsSailing
        {
            get { return _onArrive != null; }
        }

        public float Remaining
        {
            get { return _remaining; }
        }

        /// <summary>
        /// Starts a trip, replacing the one under way.
        /// </summary>
        public void Sail(float distance, Action onArrive)
        {
            _remaining = Mathf.Max(distance, 0f);
            _onArrive = onArrive;
        }

        public void Stop()
        {
            _onArrive = null;
        }

        private void Update()
        {
            if (_onArrive == null)
            {
                return;
            }

            _remaining -= Speed * Time.deltaTime;
            if (_remaining <= 0f)
            {
                _remaining = 0f;
                var onArrive = _onArrive;
                _onArrive = null;
                onArrive();
            }
        }
    }
}
