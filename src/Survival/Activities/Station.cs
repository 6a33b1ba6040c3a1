/*
 * Offers opening a station when a cast within Settings.Distance finds a UIStationComponent. Act
 * fires OpenStation with the component found by the last IsActual call.
 */
using Survival.Components;
using Survival.Helpers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
    public class Station : IActivity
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

        private UIStationComponent _current;
        private readonly Settings _settings;
        private readonly Caster _caster;

        private readonly OpenStation _open;

        private bool _isCheck;

        public Station(Settings settings, Caster caster, OpenStation open)
        {
            this._settings = settings;
            this._caster = caster;
            this._open = open;
        }

        public string Icon
        {
            get { return "function_icon_06"; }
        }

        public int Priority
        {
            get { return 500; }
        }

        public bool IsActual(ScreenState state)
        {
            if (state != ScreenState.SURVIVAL)
                return false;

            this._current = this._caster.Cast<UIStationComponent>(this._settings.Distance, this._settings.RayCastLayer);
            // Caches the result for Check, which returns it without casting again.
            this._isCheck = this._current != null;
            return this._isCheck;
        }

        public void Act()
        {
            // _current is whatever the last IsActual found, and may be null if Act is called
            // without a passing IsActual.
            this._open.Fire(this._current);
        }
        
        public bool Check()
        {
            return this._isCheck;
        }
    }
}
