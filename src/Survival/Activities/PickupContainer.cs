/*
 * Offers picking up a drop container when a cast within the configured distance finds a
 * DropContainerComponent. Act passes the container found by the last IsActual to the
 * OnPickupDropContainer signal.
 */
using Installers;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// Perform "pickup" activity. This activity use RayCast
    /// </summary>
    public class PickupContainer : IActivity
    {
        /// <summary>
        /// Settings for this activity
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            public float Distance = 2;
        }

        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly TutorialManager _tutorialManager;
        private DropContainerComponent _current;
        private bool _isCheck;

        public PickupContainer(
            Settings settings,
            Caster caster,
            OnPickupDropContainer onPickupDropContainer,
            TutorialManager tutorialManager)
        {
            _settings = settings;
            _caster = caster;
            _onPickupDropContainer = onPickupDropContainer;
            _tutorialManager = tutorialManager;
        }

        public string Icon
        {
            get { return "function_icon_06"; }
        }

        public int Priority
        {
            get { return 598; }
        }
        
        public bool IsActual(ScreenState state)
        {
            if (state != ScreenState.SURVIVAL)
                return false;

            // Uses a plain Cast, not the sphere cast that Pickup uses.
            _current = _caster.Cast<DropContainerComponent>(_settings.Distance, _settings.RayCastLayer);
            // The activity is withheld while the tutorial named Tutorial36_IslandZombie is
            // current, even when a container is in reach.
            _isCheck = _current != null && _tutorialManager.CurrentTutorialName() != "Tutorial36_IslandZombie";
            return _isCheck;
        }

        public void Act()
        {
            // Relies on _current from the last IsActual call.
            _onPickupDropContainer.Fire(_current);
        }
        
        public bool Check()
        {
            return _isCheck;
        }
    }
}
