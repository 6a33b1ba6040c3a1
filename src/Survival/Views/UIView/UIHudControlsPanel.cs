using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    /// <summary>
    /// The HUD's controls and their action button. The button shows the current activity's icon
    /// (SetActionIcon) and reports to the activity driver: ActionPressed for a press that acts
    /// once (PressActionButton), ActionHeld true and false while the pointer holds it.
    /// </summary>
    public class UIHudControlsPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _actionIcon;

        public event Action ActionPressed;
        public event Action<bool> ActionHeld;

        public string ActionIcon { get; private set; }

        public void PressActionButton()
        {
            ActionPressed?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            ActionHeld?.Invoke(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ActionHeld?.Invoke(false);
        }

        public void SetActionIcon(string icon)
        {
            if (icon == ActionIcon)
            {
                return;
            }
            ActionIcon = icon;
            Other.UISupport.UISupport.SetSprite(_actionIcon, icon);
        }
    }
}
