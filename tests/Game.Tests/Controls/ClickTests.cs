/*
 * Checks clicks and keys against aimed targets: number keys select belt cells, E and the right
 * mouse button both pick up, the left button swings the first belt weapon on an island or turns
 * toward the target at sea, and secondary clicks hook items only nearer than 18, open stations
 * only within 3 and take a drop container only after the tutorial quest has moved on.
 */
using DefaultNamespace.Survival.Ai.Enemy;
using Installers;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests.Controls
{
    public class ClickTests : ControlsTest
    {
        [Fact]
        public void NumberKeysSelectBeltCellsAndBothSecondaryKeysPickUp()
        {
            // In a new game, belt cell 2 holds the spear and cell 1 the hook.
            Key(KeyCode.Alpha2);
            Assert.Equal("Spear", Held);
            Key(KeyCode.Alpha1);
            Assert.Equal("Hook", Held);

            Get<MovementController>().SetOnIsland(true);
            foreach (var key in new[] { KeyCode.E, KeyCode.Mouse1 })
            {
                // Each rope is aimed at by moving the mouse to its screen point, then picked up
                // with one of the two keys; both land stacked in belt cell 2.
                var rope = Item("Rope", 0, 0.5f, 1.5f);
                Aim(rope);
                Key(key);
                Assert.False(rope);
            }
            Assert.Equal(2, Belt[2].Quantity);
        }

        [Fact]
        public void MainClickOnIslandSwingsFirstBeltWeaponAtEnemyAndAtSeaTurnsToIt()
        {
            Get<MovementController>().SetOnIsland(true);
            var crab = Get<EnemyFabric>().Create("Crab", new Vector3(0, 1, 2.2f), null);
            Aim(crab.transform);
            // With nothing held, the left click selects the hook as the first belt weapon and
            // swings it at the crab 2.2 ahead.
            Key(KeyCode.Mouse0);
            Assert.Equal("Hook", Held);
            Engine.Run(0.5f);
            Assert.InRange(Health(crab), 12, 15);

            Get<MovementController>().SetOnIsland(false);
            var other = Get<EnemyFabric>().Create("Crab", new Vector3(-3, 1, 4), null);
            Aim(other.transform);
            // At sea the click turns the player toward the crab at (-3, 4): atan2(-3, 4) is about
            // -36.9 degrees, a yaw of about 323, and the crab stays unhurt at 20.
            Key(KeyCode.Mouse0);
            Engine.Run(0.2f);
            Assert.InRange(Player.eulerAngles.y, 320, 327);
            Assert.Equal(20, Health(other));
        }

        [Fact]
        public void SecondaryClickAtSeaHooksOnlyItemsNearerThan18()
        {
            // At 25 ahead the rope is beyond 18, so E neither selects nor throws the hook.
            var far = Item("Rope", 0, 0, 25);
            Aim(far);
            Key(KeyCode.E);
            Engine.Run(1);
            Assert.Null(Held);

            // At 10 ahead E selects and throws the hook, which catches only this rope; the far one
            // remains.
            var near = Item("Rope", 0, 0, 10);
            Aim(near);
            Key(KeyCode.E);
            Assert.Equal("Hook", Held);
            Engine.Run(8);
            Assert.False(near);
            Assert.True(far);
            Assert.Equal("Rope", Belt[2].Thing.Uid.Uid);
        }

        [Fact]
        public void SecondaryClickOpensStationWithin3AndTakesDropContainer()
        {
            var instance = new StationInstance { Name = "Workbench" };
            Get<StationManager>().Add("bench", instance);
            // At 4 ahead the station is past the limit of 3 and stays closed, while moved to 2.5
            // it opens the instance registered under "bench".
            var station = Put<UIStationComponent>("Station", 0, 1.6f, 4);
            station.Uid = "bench";
            Aim(station);
            Key(KeyCode.E);
            Assert.Null(Get<StationManager>().Current);

            station.transform.position = new Vector3(0, 1.6f, 2.5f);
            Key(KeyCode.E);
            Assert.Same(instance, Get<StationManager>().Current);

            DropContainerComponent taken = null;
            Get<OnPickupDropContainer>().Listen(c => taken = c);
            // The container is far off to the side, yet right after SkipPast the click is ignored
            // and after one more Next it is taken, so taking it depends on quest progress rather
            // than distance.
            var chest = Put<DropContainerComponent>("DropContainer", 5, 1.6f, 10);
            Aim(chest);
            Get<QuestManager>().SkipPast("Tutorial35_NewIsland");
            Key(KeyCode.E);
            Assert.Null(taken);
            Get<QuestManager>().Next();
            Key(KeyCode.E);
            Assert.Same(chest, taken);
        }
    }
}
