/*
 * Reports itself actual while the last Swimming signal said the player is swimming. Act only logs,
 * and Check always returns false.
 */
using Survival.Models;
using Survival.Signals;
using Survival.Windows;

namespace Survival.Activities
{
    public class Swimming : IActivity
    {
        private readonly Signals.Swimming _onSwimming;

        private bool _isSwim = false;

        public Swimming(Signals.Swimming onSwimming)
        {
            this._onSwimming = onSwimming;
            this._onSwimming.Listen(this.OnSwimming);
        }

        private void OnSwimming(bool isSwim)
        {
            this._isSwim = isSwim;
        }

        public string Icon
        {
            get { return "icon-empty"; }
        }

        public int Priority
        {
            get { return 990; }
        }

        /// <summary>
        /// The screen state is ignored, so this stays actual outside the survival screen while
        /// swimming.
        /// </summary>
        public bool IsActual(ScreenState state)
        {
            return this._isSwim;
        }

        public void Act()
        {
            D.Log("Does nothing");
        }
        
        public bool Check()
        {
            return false;
        }
    }
}
