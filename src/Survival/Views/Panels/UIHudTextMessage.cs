using Acme.Localization.Controllers;
using Survival.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD's message line: TextMessageSignals.Show shows the localized text of its key, Hide
    /// hides it.
    /// </summary>
    public class UIHudTextMessage : MonoBehaviour
    {
        [SerializeField] private Text _text;

        [Inject] private TextMessageSignals _signals;
        [Inject] private LocalizationManager _localization;

        private void Awake()
        {
            _signals.Show.Listen(Show);
            _signals.Hide.Listen(Hide);
            Hide();
        }

        private void Show(string key)
        {
            _text.text = _localization.Get(key);
            _text.gameObject.SetActive(true);
        }

        private void Hide()
        {
            _text.gameObject.SetActive(false);
        }
    }
}
