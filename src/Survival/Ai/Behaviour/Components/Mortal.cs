/*
 * Enemy health component. Initialize sets current and maximum health and creates a health bar.
 * Each Damage call lowers health and plays a hit animation, then either updates the bar or, on the
 * killing hit, hides the bar and starts Die. Die plays the death animation and waits _timeForDying
 * before the base class creates a pickup marker. Clear hands over to the base OnPickup.
 */
using System.Collections;
using DamageSystem;
using DamageSystem.HealthBar;
using DamageSystem.HelthBar;
using DefaultNamespace.Survival.Ai.Enemy;
using Survival.Ai.Behaviour.Interfaces;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Behaviour.Components
{
    public class Mortal : DamageView, IMortal
    {
        [SerializeField] private float _health = 1000;
        [SerializeField] private float _maxHealth = 1000;
        [SerializeField] private float _timeForDying = 1.0f;
        [Inject] private EnemyFabric _enemyFabric;
        [Inject] private HealthBarManager _barManager;

        private UIHealthBarPanel _healthBar;
        private IMortalAnimation _animator;

        public void Initialize(IMortalAnimation animator, float health) 
        {
            _animator = animator;
            _health = health;
            // The starting health becomes the maximum, so the bar begins full.
            _maxHealth = _health;
            _healthBar = _barManager.Create(gameObject);
        }

        /// <summary>
        /// Returns true only on the hit that kills. When the component is disabled or the enemy is
        /// already dead, damage is ignored.
        /// </summary>
        public bool Damage(float damage)
        {
            if (enabled && _health > 0)
            {
                OnDamage();
                // Health can go below zero on a killing hit; the _health > 0 check above then
                // blocks any further damage.
                _health -= damage;

                _animator.GetHit();

                if (_health <= 0)
                {
                    _healthBar.Show(false);
                    _healthBar.AvailableToShow = false;
                    StartCoroutine(Die());
                    return true;
                }
                
                // For example, 250 health left of 1000 sets the bar to 0.25.
                _healthBar.SetNormalizedValue(_health / _maxHealth);
                _healthBar.AvailableToShow = true;
            }

            return false;
        }

        private IEnumerator Die()
        {
            _animator.Die();
            yield return new WaitForSeconds(_timeForDying);
            this.CreateMarkerForPickUp();
        }

        public void Clear()
        {
            this.OnPickup();
        }
    }
}
