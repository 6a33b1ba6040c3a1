/*
 * Drives the action button on a fresh raft scene and checks which activity wins: the held tool's
 * own activity, an item, station or drop container in reach taking over, and swimming replacing
 * everything when the player sinks below the deck. Each test feeds input through Key and Pointer,
 * advances the engine with Step or Run, and then checks Controls.Current, belt cells, enemy health
 * or the signals that fired.
 */
using DefaultNamespace.Survival.Ai.Enemy;
using Installers;
using Survival.Activities;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Xunit;

namespace Game.Tests.Controls
{
    public class ActivityTests : ControlsTest
    {
        [Fact]
        public void HighestActualActivityShowsItsIconAndTakesTheButton()
        {
            // With nothing selected the activity is Nothing and the button shows the empty icon.
            Assert.IsType<Nothing>(Controls.Current);
            Assert.Equal("icon-empty", Controls.ActionIcon);
            // Alpha2 selects the belt cell holding the spear, so the spear's activity and icon
            // take the button.
            Key(KeyCode.Alpha2);
            Assert.Equal("function_icon_04", Controls.ActionIcon);
            var spear = Get<Spear>();
            // The spear is in use only while the pointer is held down on the controls panel.
            Pointer("down ControlsPanel 0 0");
            Assert.True(spear.IsUse());
            Pointer("up ControlsPanel 0 0");
            Assert.False(spear.IsUse());

            // An item in reach outranks the spear; a press takes it.
            var rope = Item("Rope", 0, 1.6f, 1.5f);
            // A step is needed so the controls re-rank activities and notice the new item 1.5
            // ahead at eye height.
            Engine.Step();
            Assert.IsType<Pickup>(Controls.Current);
            Pointer("down ControlsPanel 0 0");
            // A destroyed Unity object compares as false, so this checks that the press picked the
            // rope up and destroyed it.
            Assert.False(rope);

            // With the item gone, the next press goes back to the spear.
            Pointer("down ControlsPanel 0 0");
            Assert.True(spear.IsUse());
            // Switching to the backpack screen drops the activity to Nothing and releases the
            // spear, even though the pointer was never lifted.
            Get<ScreenStateChange>().Fire(ScreenState.Backpack);
            Engine.Step();
            Assert.IsType<Nothing>(Controls.Current);
            Assert.False(spear.IsUse());
        }

        [Fact]
        public void PickupTakesAimedItemIntoBeltStackedOrFiresSpecialAndFarClickWalksFirst()
        {
            var taken = 0;
            Get<GetPickable>().Listen(id => taken++);
            string special = null;
            Get<AddSpecialItem>().Listen(uid => special = uid);
            // Two ropes stack into belt cell 2, while the special map fires AddSpecialItem and
            // leaves cell 3 empty; every pickup still fires GetPickable, hence the count of 3.
            foreach (var uid in new[] { "Rope", "Rope", "Map" })
            {
                Item(uid, 0, 1.6f, 1.5f, uid == "Map");
                Engine.Step();
                // Steps on both sides of the press: the one before lets Pickup become current and
                // the one after applies the result.
                Controls.PressActionButton();
                Engine.Step();
            }
            Assert.Equal(3, taken);
            Assert.Equal(2, Belt[2].Quantity);
            Assert.True(Belt[3].IsEmpty());
            Assert.Equal("Map", special);

            Get<MovementController>().SetOnIsland(true);
            // At 6 ahead the rope is out of reach, so E makes the player walk toward it first; it
            // still exists right after the key.
            var far = Item("Rope", 1, 0.5f, 6);
            Aim(far);
            Key(KeyCode.E);
            Assert.True(far);
            var spot = far.transform.position;
            Engine.Run(3);
            Assert.False(far);
            // The player stops about 2 short of the rope's spot (within 1.9 to 2.3) before taking
            // it, and the rope joins the stack of 2 to make 3.
            Assert.InRange((spot - Position).magnitude, 1.9f, 2.3f);
            Assert.Equal(3, Belt[2].Quantity);
        }
    
        [Fact]
        public void HeldHookCatchesItemAheadAndMissesWithNothingThere()
        {
            Key(KeyCode.Alpha1);
            var rope = Item("Rope", 0, 0, 14);
            // The pointer stays down through the whole run, and the hook thrown straight ahead
            // brings back the rope lying 14 away.
            Pointer("down ControlsPanel 0 0");
            Engine.Run(6);
            Assert.False(rope);
            Assert.Equal("Rope", Belt[2].Thing.Uid.Uid);

            // A short throw (released at once) lands short of the item and misses.
            rope = Item("Rope", 0, 0, 14);
            // Pressing and releasing at once makes a short throw that lands before the item, so
            // the rope survives and the belt stays at the first catch's single rope.
            Pointer("down ControlsPanel 0 0");
            Pointer("up ControlsPanel 0 0");
            Engine.Run(6);
            Assert.True(rope);
            Assert.Equal(1, Belt[2].Quantity);
            Assert.False(Get<Hook>().IsUse());
        }

        [Fact]
        public void SpearHitsEnemyInRangeOncePerAttackTime()
        {
            Key(KeyCode.Alpha2);
            // Six ahead is outside the spear's range, so the zombie keeps its 50 health.
            var zombie = Get<EnemyFabric>().Create("Zombie", new Vector3(0, 1, 6), null);
            Pointer("down ControlsPanel 0 0");
            Engine.Run(0.4f);
            Assert.Equal(50, Health(zombie));

            // At 2.5 ahead the zombie is in range; a hit lands it in 20 to 30, a press 0.4 s later
            // deals nothing, and one 0.4 s after that hits again, so the attack interval is longer
            // than 0.4 s and at most 0.8 s.
            zombie.transform.position = new Vector3(0, 1, 2.5f);
            Engine.Run(0.3f);
            Pointer("down ControlsPanel 0 0");
            Engine.Run(0.4f);
            var health = Health(zombie);
            Assert.InRange(health, 20, 30);
            Pointer("down ControlsPanel 0 0");
            Engine.Run(0.4f);
            Assert.Equal(health, Health(zombie));
            Pointer("down ControlsPanel 0 0");
            Engine.Run(0.4f);
            Assert.True(Health(zombie) < health);
        }

        [Fact]
        public void StationAndDropContainerInReachActAndSwimmingTakesOverAndStopsTheHook()
        {
            UIStationComponent opened = null;
            // OpenStation hands over the station component that was acted on, so the test can
            // compare identity.
            Get<OpenStation>().Listen(s => opened = s);
            var station = Put<UIStationComponent>("Station", 0, 1.6f, 1.5f);
            Engine.Step();
            Controls.PressActionButton();
            Assert.Same(station, opened);
            // Destroyed so the station does not outrank the drop container placed at the same spot
            // next.
            Object.Destroy(station.gameObject);

            DropContainerComponent taken = null;
            Get<OnPickupDropContainer>().Listen(c => taken = c);
            var chest = Put<DropContainerComponent>("DropContainer", 0, 1.6f, 1.5f);
            Engine.Step();
            Controls.PressActionButton();
            Assert.Same(chest, taken);
            Object.Destroy(chest.gameObject);

            Key(KeyCode.Alpha1);
            var rope = Item("Rope", 0, 0, 14);
            Pointer("down ControlsPanel 0 0");
            Engine.Run(1);
            // Dropping the player below the deck makes Swimming current, and the hook thrown a
            // second earlier no longer brings the rope back.
            Player.position = new Vector3(0, -1, 0);
            Engine.Step();
            Assert.IsType<Survival.Activities.Swimming>(Controls.Current);
            Engine.Run(5);
            Assert.True(rope);
            Player.position = Vector3.up;
            Key(KeyCode.Alpha1);
            Engine.Step();
            Assert.IsType<Nothing>(Controls.Current);
        }
    }
}
