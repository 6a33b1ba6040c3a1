using Acme.Gui.Signals;
using UnityEngine;
using Zenject;

namespace Other
{
    public class CitySounds : MonoBehaviour
    {
        [SerializeField] private AudioSource _cityAudioSource;

        [Inject] Pause _onPause;
        
        private void Start()
        {
            // The lambda is never unlistened, so it keeps this source referenced after the object
            // is destroyed.
            _onPause.Listen(b =>
            {
                if (b)
                    _cityAudioSource.Pause();
                else
                    _cityAudioSource.UnPause();
            });
        }
    }
}
