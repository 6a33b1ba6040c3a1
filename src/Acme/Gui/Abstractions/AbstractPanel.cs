using UnityEngine;

namespace Acme.Gui.Abstractions
{
    /// <summary>
    /// Base of the panel views: Attach shows the panel under the given parent, Detach hides it.
    /// </summary>
    public abstract class AbstractPanel : MonoBehaviour
    {
        public void Attach(Transform parent)
        {
            // Keeps the panel's local layout under its new parent.
            transform.SetParent(parent, false);
            gameObject.SetActive(true);
        }

        public void Detach()
        {
            gameObject.SetActive(false);
        }
    }
}
