/*
 * Exactly one Animator bool is true at a time, the one for the current state. The constructor
 * raises Idle, and each change clears the old flag before raising the new one.
 */
using Survival.Ai.Behaviour.Interfaces;
using UnityEngine;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    /// <summary>
    /// An enemy's animation state (idle, run, attack, hit, dead), kept in the Animator as one
    /// bool per state. Once dead it stays dead.
    /// </summary>
    public class EnemyAnimation : IAttackAnimation, IMortalAnimation
    {
        public enum State
        {
            Idle,
            Run,
            Attack,
            Hit,
            Dead
        }

        /// <summary>
        /// The order must match the State enum, because (int)state indexes this array.
        /// </summary>
        private static readonly int[] Hashes =
        {
            Animator.StringToHash("Idle"), Animator.StringToHash("Run"), Animator.StringToHash("Attack"),
            Animator.StringToHash("Hit"), Animator.StringToHash("Dead")
        };

        private readonly Animator _animator;
        private State _state = State.Idle;

        public EnemyAnimation(Animator animator)
        {
            _animator = animator;
            _animator.SetBool(Hashes[(int)_state], true);
        }

        public bool IsDead
        {
            get { return _state == State.Dead; }
        }

        public void Run(bool run)
        {
            SetState(run ? State.Run : State.Idle);
        }

        public void Attack()
        {
            SetState(State.Attack);
        }

        public void GetHit()
        {
            SetState(State.Hit);
        }

        public void Die()
        {
            SetState(State.Dead);
        }

        private void SetState(State state)
        {
            // Once Dead, every call returns here. For example, GetHit after Die leaves only Dead
            // set. Repeating the current state sends nothing to the Animator.
            if (_state == State.Dead || _state == state)
            {
                return;
            }

            _animator.SetBool(Hashes[(int)_state], false);
            _state = state;
            _animator.SetBool(Hashes[(int)_state], true);
        }
    }
}
