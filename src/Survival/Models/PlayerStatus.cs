using System;
using UnityEngine;
using Zenject;

namespace Survival.Models
{
    /// <summary>
    /// The player's health, hunger and thirst. Each frame hunger and thirst fall by one every
    /// Period once their Delay is over; a fall at zero costs a point of health instead, and health
    /// regains Regenerate every Period while neither is zero.
    /// </summary>
    public class PlayerStatus : ITickable
    {
        public Status Health = new Status();
        public Status Hunger = new Status();
        public Status Thirst = new Status();

        public Status GetStatus(string name)
        {
            switch (name)
            {
                case "Health":
                    return Health;
                case "Hunger":
                    return Hunger;
                case "Thirst":
                    return Thirst;
                default:
                    throw new ArgumentException("[PlayerStatus] no status " + name);
            }
        }

        public void Tick()
        {
            var delta = Time.deltaTime;
            Fall(Hunger, delta);
            Fall(Thirst, delta);

            if (Health.Regenerate <= 0 || Health.Period <= 0 || Hunger.Value == 0 || Thirst.Value == 0)
            {
                return;
            }
            Health.TimerAdv -= delta;
            while (Health.TimerAdv <= 0)
            {
                Health.TimerAdv += Health.Period;
                Health.SetValue(Health.Value + Health.Regenerate);
            }
        }

        private void Fall(Status status, float delta)
        {
            if (status.Timer > 0)
            {
                status.Timer -= delta;
                return;
            }
            if (status.Period <= 0)
            {
                return;
            }

            status.TimerAdv -= delta;
            while (status.TimerAdv <= 0)
            {
                status.TimerAdv += status.Period;
                if (status.Value > 0)
                {
                    status.SetValue(status.Value - 1);
                }
                else
                {
                    Health.SetValue(Health.Value - 1);
                }
            }
        }
    }
}
