/*
 * Pauses the assigned city AudioSource when the Pause signal reports true. It resumes the sound
 * from where it stopped when the signal reports false.
 */
using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Other
{
    public class CitySounds : MonoBehaviour
    {
        [SerializeField] private AudioSource _cityAudioSource;

        [Inject] Pause _onPause;

        private System.Action<bool> _onPauseListener;
        
        private void Start()
        {
            // The lambda is kept so that OnDestroy unlistens it.
            _onPause.Listen(_onPauseListener = paused =>
            {
                if (paused)
                    _cityAudioSource.Pause();
                else
                    _cityAudioSource.UnPause();
            });
        }

        private void OnDestroy()
        {
            // The listener is null if Start never ran, and then there is nothing to unlisten.
            if (_onPauseListener != null)
                _onPause.Unlisten(_onPauseListener);
        }
    }
}
