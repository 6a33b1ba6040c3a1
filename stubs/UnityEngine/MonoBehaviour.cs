// Plain stand-in for the Unity engine: MonoBehaviour with its message state, coroutines and Invoke timers (driven by Engine).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _on;
        internal bool _started;

        // Brings the message state in line with activeInHierarchy and enabled: Awake once, then OnEnable / OnDisable on change.
        internal void Refresh()
        {
            if (_destroyed || _gameObject == null) return;
            bool active = _gameObject.activeInHierarchy;
            if (active && !_awoken)
            {
                _awoken = true;
                Messages.Send(this, "Awake");
                if (_destroyed) return;
                active = _gameObject.activeInHierarchy;
            }
            bool on = active && _enabled && _awoken;
            if (on != _on)
            {
                _on = on;
                Messages.Send(this, on ? "OnEnable" : "OnDisable");
            }
            if (!_gameObject.activeInHierarchy) Engine.StopCoroutines(this);
        }

        /// <summary>Runs the routine to its first yield now; the loop resumes it later. Fails on an inactive object, like Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (_destroyed || !_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this) routine._done = true;
        }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
    }
}
