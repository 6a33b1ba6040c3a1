/*
 * Lets plain classes run coroutines: StartRoutine makes a Runner object on its first call, kept
 * across scene loads, and starts routines on it; StopRoutine does nothing for a null routine or
 * before any routine has started.
 */
using System.Collections;
using UnityEngine;

namespace Acme.Utils
{
    /// <summary>
    /// Runs coroutines for plain classes on a runner object made on first use.
    /// </summary>
    public class UnityHelper
    {
        private sealed class Runner : MonoBehaviour
        {
        }

        private Runner _runner;

        public Coroutine StartRoutine(IEnumerator routine)
        {
            // Unity's null check is also true once the runner's object is destroyed, so a new one
            // is made.
            if (_runner == null)
            {
                var holder = new GameObject("UnityHelper");
                Object.DontDestroyOnLoad(holder);
                _runner = holder.AddComponent<Runner>();
            }
            return _runner.StartCoroutine(routine);
        }

        public void StopRoutine(Coroutine routine)
        {
            if (routine != null && _runner != null)
            {
                _runner.StopCoroutine(routine);
            }
        }
    }
}
