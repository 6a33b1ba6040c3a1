using Acme.Gui.Signals;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Abstractions
{
    /// <summary>
    /// Base of the panel views: Attach shows the panel under the given parent, Detach hides it.
    /// A panel with a close control closes the window on top (OnBack) when it is clicked.
    /// </summary>
    public abstract class AbstractPanel : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _close;

        [Inject] private OnBack _onBack;

        public void Attach(Transform parent)
        {
            // Keeps the panel's local layout under its new parent.
            transform.SetParent(parent, false);
            gameObject.SetActive(true);
            if (_close != null)
            {
                _close.Listen(_onBack.Fire);
            }
        }

        public void Detach()
        {
            gameObject.SetActive(false);
        }
    }
}
