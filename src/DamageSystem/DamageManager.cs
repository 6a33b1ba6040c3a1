using Survival.Ai.Behaviour.Interfaces;
using Survival.Controllers;
using Survival.Models;
using UnityEngine;

namespace DamageSystem
{
    /// <summary>
    /// Deals damage both ways: the player's weapons hit a target's IMortal (DoDamage), and the hits
    /// of enemies (Damage) lower the player's health; at zero the player is dead.
    /// </summary>
    public class DamageManager
    {
        private readonly PlayerStatus _playerStatus;
        private readonly PlayerManager _playerManager;

        public DamageManager(Damage damage, PlayerStatus playerStatus, PlayerManager playerManager)
        {
            _playerStatus = playerStatus;
            _playerManager = playerManager;
            damage.Listen(OnPlayerDamage);
        }

        public void DoDamage(GameObject target, float damage)
        {
            target.GetComponent<IMortal>().Damage(damage);
        }

        private void OnPlayerDamage(string enemyUid, int damage)
        {
            var health = _playerStatus.Health;
            if (health.Value <= 0)
            {
                return;
            }

            health.SetValue(health.Value - damage);
            Debug.Log("[DamageManager] " + enemyUid + " hits the player for " + damage + ", health " + health.Value);

            var player = _playerManager.GetPlayerJson();
            if (health.Value <= 0 && player != null)
            {
                player.IsDie = true;
                _playerManager.SaveData();
            }
        }
    }
}
