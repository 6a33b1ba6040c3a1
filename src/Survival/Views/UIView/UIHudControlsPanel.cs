using System.Linq;
using Survival.Activities;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    /// <summary>
    /// The HUD's controls and their action button. Each frame the actual activity of the highest
    /// Priority on the current screen becomes the current one and shows its icon; a press acts
    /// through it (an IActivityLerp is pressed while the pointer holds the button).
    /// </summary>
    public class UIHudControlsPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _actionIcon;

        private IActivity[] _activities;
        private ScreenState _state;

        public IActivity Current { get; private set; }

        public string ActionIcon { get; private set; }

        [Inject]
        private void Construct(Hook hook, Spear spear, Pickup pickup, PickupContainer container, Station station,
            Activities.Swimming swimming, Nothing nothing, ScreenStateChange screenState)
        {
            _activities = new IActivity[] { hook, spear, pickup, container, station, swimming, nothing }
                .OrderByDescending(a => a.Priority).ToArray();
            screenState.Listen(state => _state = state);
        }

        private void Update()
        {
            var current = _activities.First(a => a.IsActual(_state));
            if (current != Current)
            {
                (Current as IActivityLerp)?.NotActual();
                Current = current;
            }
            current.Check();
            SetActionIcon(current.Icon);
        }

        public void PressActionButton()
        {
            Current.Act();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (Current is IActivityLerp lerp)
            {
                lerp.Press();
                return;
            }
            Current.Act();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            (Current as IActivityLerp)?.Release();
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
