using System;

namespace Survival.Models
{
    /// <summary>
    /// One of the player's statuses (health, hunger, thirst). The saved side is Value, Step, Timer
    /// and AdvTimer; the running side adds its limits and timers: Timer counts down the Delay
    /// before the status starts falling, TimerAdv counts down the Period of each fall.
    /// </summary>
    public class Status
    {
        public int Value;
        public int Step;
        public float Timer;
        public float AdvTimer;

        public int Maximum;
        public int Start;
        public float Delay;
        public float Period;
        public int Regenerate;
        public float TimerAdv;
        public int CurrentAlertStep;
        /// <summary>
        /// Values, highest first, at which the status alerts; CurrentAlertStep counts those passed.
        /// </summary>
        public int[] Alerts = new int[0];

        public event Action<Status> Changed;

        public bool IsMaximum
        {
            get { return Value >= Maximum; }
        }

        /// <summary>
        /// Sets the value within 0..Maximum and moves the alert step: down past each alert value,
        /// back to 0 when the value rises above the first one.
        /// </summary>
        public void SetValue(int value)
        {
            Value = value < 0 ? 0 : value > Maximum ? Maximum : value;

            if (Alerts.Length > 0 && Value > Alerts[0])
            {
                CurrentAlertStep = 0;
            }
            while (CurrentAlertStep < Alerts.Length && Value <= Alerts[CurrentAlertStep])
            {
                CurrentAlertStep++;
            }

            Changed?.Invoke(this);
        }
    }
}
