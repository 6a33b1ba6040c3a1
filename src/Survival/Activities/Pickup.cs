/*
 * Picks up the pickable object in front of the player. The object is found either by the sphere
 * cast in IsActual or delivered by the DoPickup signal. A signalled object farther than 2 units is
 * first approached by firing AutoMove, and AutoPickup takes it once that callback runs. Ordinary
 * items go to the pickables manager and special ones to the AddSpecialItem signal. Either way,
 * GetPickable gets the object's instance id and the object is destroyed.
 */
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// Perform "pickup" activity. This activity use RayCast
    /// </summary>
    public class Pickup : IActivity
    {
        /// <summary>
        /// Settings for this activity
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            /// <summary>
            /// Length of the sphere cast in IsActual.
            /// </summary>
            public float Distance = 2;
        }

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly PickablesManager _pickables;
        private readonly AddSpecialItem _addSpecialItem;
        private readonly GetPickable _getPickable;
        private readonly DoPickup _doPickup;
        private readonly Movement _movement;
        private readonly AutoMove _autoMove;

        private PickableComponent _current;
        /// <summary>
        /// Holds the signalled target while AutoMove walks the player to it.
        /// </summary>
        private PickableComponent _autoPickup;
        private bool _isCheck;


        public Pickup(
            Settings settings,
            Caster caster,
            PickablesManager pickables,
            AddSpecialItem addSpecialItem,
            GetPickable getPickable,
            DoPickup doPickup,
            Movement movement,
            AutoMove autoMove)
        {
            _settings = settings;
            _caster = caster;
            _pickables = pickables;
            _addSpecialItem = addSpecialItem;
            _getPickable = getPickable;
            _doPickup = doPickup;
            _movement = movement;
            _autoMove = autoMove;

            _doPickup.Listen(ActPickup);
        }

        public string Icon
        {
            get { return "function_icon_06"; }
        }

        public int Priority
        {
            get { return 1000; }
        }

        private void AutoPickup()
        {
            Act(_autoPickup);
        }

        private void ActPickup(PickableComponent component)
        {
            // Squared distance is compared with 4, which means 2 units, without a square root. For
            // example, an object 3 units away gives 9, which is above 4, so the player is moved to
            // it first.
            float d = (component.gameObject.transform.position - _movement.transform.position).sqrMagnitude;
            if (d > 4)
            {
                _autoPickup = component;
                _autoMove.Fire(component.gameObject.transform, 2.0f, 0.2f, AutoPickup);
            }
            else
            {
                Act(component);
            }
        }

        /// <summary>
        /// Перевіряєм чи є можливість виконати дію "взяти предмет в руки"
        /// </summary>
        /// <returns>true - do act</returns>
        public bool IsActual(ScreenState state)
        {
            if (state != ScreenState.SURVIVAL)
                return false;

            // Caches the found component for Act; null means nothing pickable is in reach.
            _current = _caster.SphereCast<PickableComponent>(_settings.Distance, _settings.RayCastLayer);
            _isCheck = _current != null;
            return _isCheck;
        }

        private void Act(PickableComponent component)
        {
            _current = component;
            Act();
        }

        /// <summary>
        /// Виконуємо дію "взяти предмет в руки"
        /// </summary>
        public void Act()
        {
            // The Unity bool test also stops on an object that was already destroyed.
            if (!_current)
                return;

            // Special items skip the pickables manager and are reported through their own signal.
            if (!_current.Special)
            {
                _pickables.Take(_current.Uid, true);
            }
            else
            {
                _addSpecialItem.Fire(_current.Uid);
            }

            // The instance id is read before Destroy is called.
            _getPickable.Fire(_current.gameObject.GetInstanceID());
            _current.Destroy();
        }
        
        public bool Check()
        {
            return _isCheck;
        }
    }
}
