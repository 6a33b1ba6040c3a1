using Survival.Ai.Behaviour.Components;
using Survival.Ai.Behaviour.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    /// <summary>
    /// Joins an enemy's parts: the Persecutor's target goes to the Mover while it is within LEASH
    /// of the enemy's home (so it keeps to its island), the Mover's motion to the animation, and
    /// once the animation is dead the enemy stops chasing, attacking and taking damage.
    /// </summary>
    public class EnemyController : INavigatorController, IMoveController
    {
        private const float LEASH = 20f;

        private readonly Mover _mover;
        private readonly Persecutor _persecutor;
        private readonly Attacker _attacker;
        private readonly Mortal _mortal;
        private readonly EnemyAnimation _animation;
        private readonly Vector3 _home;

        public EnemyController(Mover mover, Persecutor persecutor, Attacker attacker, Mortal mortal,
            EnemyAnimation animation, Vector3 home)
        {
            _mover = mover;
            _persecutor = persecutor;
            _attacker = attacker;
            _mortal = mortal;
            _animation = animation;
            _home = home;
        }

        public Vector3 Point
        {
            set
            {
                if ((value - _home).sqrMagnitude <= LEASH * LEASH)
                {
                    _mover.Point = value;
                }
            }
        }

        public bool InMove
        {
            set { _animation.Run(value); }
        }

        public void CheckMoveActity()
        {
            if (_animation.IsDead && _mover.enabled)
            {
                _persecutor.enabled = false;
                _attacker.enabled = false;
                _mover.enabled = false;
                _mortal.enabled = false;
            }
        }

        public void Pause(bool pause)
        {
            _mover.Pause = pause;
            _attacker.Pause = pause;
        }
    }
}
