/*
 * Checks that status storages such as FoodStorage and Canopy use up ingredients to raise player
 * status limits, that station and status progress is kept across a restart, and that the status
 * bar follows the hide and show signals.
 */
using Acme.Gui.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Xunit;

namespace Game.Tests.Stations
{
    public class StatusStorageTests : StationTest
    {
        /// <summary>
        /// Presses the upgrade button of the status storage screen.
        /// </summary>
        private void Upgrade()
        {
            Get<UIStatusStoragePanel>().transform.Find("upgrade").GetComponent<UISimpleButton>().OnPointerClick(null);
        }

        [Fact]
        public void UpgradeTakesIngredientsAndRaisesTheStatus()
        {
            StartScene();
            var status = Get<PlayerStatus>();
            Open("FoodStorage");
            Assert.Equal("StatusStorageManager", Get<WindowsController>().Current);
            Upgrade();
            // The upgrade raises maximum hunger to 105, leaving 1 wood and 3 plastic from the
            // starting stock.
            Assert.Equal(105, status.Hunger.Maximum);
            Assert.Equal(1, Count("Wood"));
            Assert.Equal(3, Count("Plastic"));

            // The ingredients are now too few, so the maximum stays the same and an alert appears.
            Upgrade();
            Assert.Equal(105, status.Hunger.Maximum);
            Assert.Equal("NotEnoughProducts", Get<WindowsController>().LastParam);
            Back();
            Back();

            Give("Leaf", 6);
            Give("Rope", 2);
            Open("Canopy");
            Upgrade();
            // The Canopy upgrade uses the leaves and rope to set health regeneration to 15, while
            // maximum health stays 100.
            Assert.Equal(15, status.Health.Regenerate);
            Assert.Equal(100, status.Health.Maximum);
        }

        [Fact]
        public void StationsKeepTheirSlotsCooksAndLevelsAcrossARestart()
        {
            StartScene();
            Give("RawFish", 1);
            Cook("Bonfire");
            Unlock(1);
            Back();
            Open("FoodStorage");
            Upgrade();
            Get<PlayerStatus>().Hunger.SetValue(103);
            // The scene restarts after Quit, so everything asserted after this must come from
            // saved data.
            Engine.Quit();

            StartScene();
            // Only the 15 dublon slot purchase is reflected in the balance.
            Assert.Equal(150 - 15, Dublons);
            Assert.Equal(1, Entry("Bonfire", "Cell1").Value);
            Assert.Equal(105, Get<PlayerStatus>().Hunger.Maximum);
            Assert.Equal(103, Get<PlayerStatus>().Hunger.Value);
            // Moving the saved start 30 seconds back lets the reloaded cook finish on the next
            // step.
            Entry("Bonfire", "Timestamp0").Value -= 30 * System.TimeSpan.TicksPerSecond;
            Open("Bonfire");
            Engine.Step();
            Assert.Equal(3, Entry("Bonfire", "Cell0").Value);
            Assert.Equal("CookedFish", Get<StationManager>().Find("Bonfire").StorageOutput.Cells[0].Thing.Uid.Uid);
        }

        [Fact]
        public void StatusSignalsHideAndShowTheStatusBar()
        {
            StartScene();
            var bar = Get<UIHudStatusBar>().gameObject;
            // Hide turns off the bar's GameObject, and Show turns it back on.
            Get<StatusSignals>().Hide.Fire();
            Assert.False(bar.activeSelf);
            Get<StatusSignals>().Show.Fire();
            Assert.True(bar.activeSelf);
        }
    }
}
