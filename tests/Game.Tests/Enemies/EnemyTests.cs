/*
 * Checks a zombie against a player on the raft: it chases and hits about once a second for 5
 * health each, stops hitting out of range, hides its health bar and gains a map marker after
 * death, and leaves a body to loot whose destruction removes the zombie. A pause holds enemies
 * created during it, and the player dies at zero health and then ignores further damage. _hits
 * records the time of every Damage signal for these checks.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using DamageSystem;
using DamageSystem.HealthBar;
using DefaultNamespace.Survival.Ai.Enemy;
using Installers;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests.Enemies
{
    public class EnemyTests : SceneTest
    {
        private readonly List<float> _hits = new List<float>();

        /// <summary>The player on the raft and a zombie on it, about 2.8 away.</summary>
        private GameObject StartWithZombie(bool paused = false)
        {
            StartScene();
            Player.position = new Vector3(0f, 1.25f, 0f);
            // The time of each hit is stored so the gaps between hits can be measured.
            Get<Damage>().Listen((uid, damage) => _hits.Add(Time.time));
            var fabric = Get<EnemyFabric>();
            // The pause is set before Create, so the pause test covers an enemy made while paused.
            Get<Pause>().Fire(paused);
            return fabric.Create("Zombie", new Vector3(2f, 1.25f, 2f), null);
        }

        [Fact]
        public void ZombieChasesAndHitsAtItsRateUntilOutOfRangeThenSpearKillsItAndItsBodyIsLoot()
        {
            var zombie = StartWithZombie();
            Engine.Run(4f);
            // Starting about 2.83 away (2√2), the zombie closes to within 1 to 1.5 of the player
            // in 4 seconds.
            Assert.InRange(Vector3.Distance(zombie.transform.position, Player.position), 1f, 1.5f);
            Assert.InRange(_hits.Count, 2, 3);
            // Skip(1).Zip pairs each hit with the one before, giving t1−t0, t2−t1 and so on, and
            // each gap must be 1 second to one decimal.
            Assert.All(_hits.Skip(1).Zip(_hits, (b, a) => b - a), gap => Assert.Equal(1f, gap, 1));
            // Health starts at 100 and each hit costs 5, so three hits leave 85.
            Assert.Equal(100 - 5 * _hits.Count, Get<PlayerStatus>().Health.Value);

            // 25 behind the raft is out of range, and 3 more seconds bring no new hits.
            Player.position = new Vector3(0f, 1.25f, -25f);
            var hits = _hits.Count;
            Engine.Run(3f);
            Assert.Equal(hits, _hits.Count);

            Player.position = zombie.transform.position + Vector3.right * 0.5f;
            var bar = zombie.GetComponentInChildren<UIHealthBarPanel>().transform.GetChild(0).gameObject;
            // The bar turns on after the first 20-point hit and is off once four such hits have
            // been dealt.
            Get<DamageManager>().DoDamage(zombie, 20);
            Assert.True(bar.activeSelf);
            Get<DamageManager>().DoDamage(zombie, 20);
            Get<DamageManager>().DoDamage(zombie, 20);
            Get<DamageManager>().DoDamage(zombie, 20);
            Assert.False(bar.activeSelf);
            var uid = zombie.GetInstanceID().ToString();
            // The marker is keyed by the zombie's instance id and appears only about a second
            // after death.
            Assert.Null(Marker(uid));
            Engine.Run(1.1f);
            Assert.NotNull(Marker(uid));
            Assert.Single(zombie.GetComponents<DropContainerComponent>());

            var body = zombie.GetComponent<DropContainerComponent>();
            // Firing the pickup signal opens the DropContainer window on the ZombieBody, whose
            // first cell holds RawFish.
            Get<OnPickupDropContainer>().Fire(body);
            var manager = Get<DropContainerManager>();
            Assert.Equal("DropContainer", Get<WindowsController>().LastParam);
            Assert.Equal(("ZombieBody", "RawFish"), (manager.Current.Uid, manager.Current.ItemsToDrop.Cells[0].Thing.Uid.ToString()));
            manager.DestroyCurrent();
            Engine.Step();
            // Unity's equality overload makes a destroyed object equal null, so this confirms that
            // destroying the body removed the zombie and its marker.
            Assert.True(zombie == null);
            Assert.Null(Marker(uid));
        }

        [Fact]
        public void PauseHoldsEnemiesMadeDuringItUntilItEnds()
        {
            var zombie = StartWithZombie(true);
            Engine.Run(3f);
            // While paused the zombie stays at its spawn point and deals no hits.
            Assert.Equal(new Vector3(2f, 1.25f, 2f), zombie.transform.position);
            Assert.Empty(_hits);
            Get<Pause>().Fire(false);
            Engine.Run(3f);
            Assert.NotEmpty(_hits);

            // Switched off mid-attack and on again in reach, it attacks again.
            zombie.SetActive(false);
            zombie.SetActive(true);
            var hits = _hits.Count;
            Engine.Run(2f);
            Assert.True(_hits.Count > hits);
        }

        [Fact]
        public void PlayerDiesAtZeroHealthAndTakesNoMoreDamage()
        {
            StartScene();
            var health = Get<PlayerStatus>().Health;
            // 4 health against a 5-point hit kills the player.
            health.SetValue(4);
            Get<Damage>().Fire("Zombie", 5);
            Assert.True(Get<PlayerManager>().GetPlayerJson().IsDie);
            var changes = 0;
            // The handler is added after death, so a second hit that changed health would raise
            // the count.
            health.Changed += status => changes++;
            Get<Damage>().Fire("Zombie", 5);
            Assert.Equal(0, changes);
        }
    }
}
