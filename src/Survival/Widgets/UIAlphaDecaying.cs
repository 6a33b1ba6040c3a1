/*
 * On Awake, sets the CanvasGroup's alpha to 0 and deactivates the object, so the widget starts
 * hidden. RequireComponent guarantees the CanvasGroup exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Helpers;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Button;

namespace Survival.Widgets
{
    [RequireComponent(typeof(CanvasGroup))]
    public class UIAlphaDecaying : MonoBehaviour
    {
        private CanvasGroup _widget;
        private Sequence _sequence;
        
        private void Awake()
        {
            _widget = GetComponent<CanvasGroup>();
            _widget.alpha = 0;
            GameObjectHelpers.Deactivate(gameObject);
        }
    }
}
