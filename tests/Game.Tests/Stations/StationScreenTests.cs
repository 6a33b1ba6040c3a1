/*
 * Drives each station screen through its buttons and popups, and checks the station data entries,
 * the inventory counts, the dublons and the open window. In the cell entries, Cell0 goes from 1 to
 * 2 once a cook starts and to 3 once it is done, and a take returns it to 1. Cook times are
 * advanced by moving a Timestamp entry back in ticks, and Engine.Step is then called so the
 * station sees that the time has passed.
 */
using Acme.Gui.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using UnityEngine;
using Xunit;

namespace Game.Tests.Stations
{
    public class StationScreenTests : StationTest
    {
        /// <summary>
        /// One second in DateTime ticks, because the Timestamp entries store ticks.
        /// </summary>
        private const long Second = System.TimeSpan.TicksPerSecond;

        [Fact]
        public void VideoOpensOneSlotOnceThenSlotsCostDublons()
        {
            StartScene();
            Open("Bonfire");
            Assert.Same(Get<StationManager>().Find("Bonfire"), Get<StationManager>().Current);
            Assert.Equal("StationUpgradableManager", Get<WindowsController>().Current);
            // The first slot is opened by the video, which sets its cell entry to 1.
            Press("slots/Slot0/firstBuy");
            Assert.Equal(1, Entry("Bonfire", "Cell0").Value);
            Back();
            Open("Bonfire");

            // The video is offered only once, so Slot1's firstBuy is hidden and the press below
            // changes nothing.
            Assert.False(Button("slots/Slot1/firstBuy").gameObject.activeSelf);
            Press("slots/Slot1/firstBuy");
            Assert.Equal(0, Entry("Bonfire", "Cell1").Value);
            // Paying opens the slot for 15 dublons, so the balance goes from 150 to 135.
            Press("slots/Slot1/buy");
            Assert.Equal(1, Entry("Bonfire", "Cell1").Value);
            Assert.Equal(150 - 15, Dublons);
        }

        [Fact]
        public void CookTakesIngredientsIsDoneAfterItsDurationAndIsCollectedIntoTheBelt()
        {
            StartScene();
            Give("Leaf", 3);
            Cook("Loom");
            // The cook takes 2 of the 3 leaves.
            Assert.Equal(1, Count("Leaf"));
            Assert.Equal(2, Entry("Loom", "Cell0").Value);

            Engine.Step();
            // One step alone does not finish the cook.
            Assert.Equal(2, Entry("Loom", "Cell0").Value);
            // Moving the start 20 seconds into the past makes the next step see the cook as
            // finished.
            Entry("Loom", "Timestamp0").Value -= 20 * Second;
            Engine.Step();
            Assert.Equal(3, Entry("Loom", "Cell0").Value);

            Press("slots/Slot0/take");
            Assert.Equal(1, Entry("Loom", "Cell0").Value);
            // The finished rope goes to a belt cell.
            Assert.Contains(Belt, c => !c.IsEmpty() && c.Thing.Uid.Uid == "Rope");
        }

        [Fact]
        public void CollectWithoutSpaceKeepsTheItemAndAsksForSpace()
        {
            StartScene();
            Give("Leaf", 2);
            Cook("Loom");
            Entry("Loom", "Timestamp0").Value -= 20 * Second;
            Engine.Step();
            // 1000 scrap leaves the inventory with no space for the rope.
            Give("Scrap", 1000);

            Press("slots/Slot0/take");
            // Cell0 stays 3, so the rope is still waiting in the station.
            Assert.Equal(3, Entry("Loom", "Cell0").Value);
            Assert.Equal("NotEnoughSpacePopupManager", Get<WindowsController>().Current);

            // OK while still full keeps the item and asks again.
            Click("PopupPanel/ok");
            Assert.Equal((3, 0), (Entry("Loom", "Cell0").Value, Count("Rope")));
            Assert.Equal("NotEnoughSpacePopupManager", Get<WindowsController>().Current);

            // Its OK takes the item once space is made.
            Get<Containers.Controllers.StackContainer>().Remove(new Things.Models.ThingType("Scrap"), 1000);
            Click("PopupPanel/ok");
            Assert.Equal(1, Entry("Loom", "Cell0").Value);
            Assert.Equal(1, Count("Rope"));
            Assert.Equal("StationUpgradableManager", Get<WindowsController>().Current);
        }

        [Fact]
        public void StationScreenClosesAndUpgradesForDublonsOrAsksForMore()
        {
            StartScene();
            var windows = Get<WindowsController>();
            Open("Bonfire");
            // Closing the screen leaves only the one base window open.
            Click("StationUpgradablePanel/close");
            Assert.Equal(1, windows.OpenWindows());

            Open("Bonfire");
            Press("upgrade");
            // The dublon upgrade popup is opened with a price of 50.
            Assert.Equal(("UpgradeForDublonsManager", 50), (windows.Current, (int)windows.LastParam));
            Click("PopupPanel/ok");
            // The level goes up to 1 and ProcessCount goes back to 0.
            Assert.Equal((1, 0), (Entry("Bonfire", "Level").Value, Entry("Bonfire", "ProcessCount").Value));
            // The label shows the level plus one.
            Assert.Equal("Level 2", Get<UIStationUpgradablePanel>().transform.Find("level").GetComponent<UnityEngine.UI.Text>().text);
            // 150 − 50 = 100 dublons remain, and the station screen is open again under the popup.
            Assert.Equal((100, 2), (Dublons, windows.OpenWindows()));

            // Too few dublons: the yes/no popup, whose no closes it.
            Get<PlayerManager>().GetPlayerJson().Dublon = 10;
            Back();
            Open("WaterPurifier");
            Press("upgrade");
            Click("PopupPanel/ok");
            Assert.Equal(("YesNoPopupManager", 0L), (windows.Current, Entry("WaterPurifier", "Level").Value));
            Click("PopupPanel/close");
            // Closing the yes/no popup spends nothing and returns to the station screen.
            Assert.Equal(("StationUpgradableManager", 10), (windows.Current, Dublons));
        }

        [Fact]
        public void UpgradeByCraftTakesTheIngredientsOrAlerts()
        {
            StartScene();
            var windows = Get<WindowsController>();
            // With ProcessCount at 5 the upgrade button offers the craft popup, not the dublon
            // one.
            Entry("Bonfire", "ProcessCount").Value = 5;
            Open("Bonfire");
            Press("upgrade");
            Assert.Equal(("CraftUpgradableManager", 1), (windows.Current, windows.OpenWindows() - 1));
            Click("PopupPanel/ok");
            // With no wood, OK raises the NotEnoughProducts alert.
            Assert.Equal(("AlertPopupManager", "NotEnoughProducts"), (windows.Current, (string)windows.LastParam));
            Click("PopupPanel/ok");
            Assert.Equal(1, windows.OpenWindows());

            Give("Wood", 1);
            Open("Bonfire");
            Press("upgrade");
            Click("PopupPanel/ok");
            // With one wood the craft succeeds, uses the wood and resets ProcessCount.
            Assert.Equal((1, 0, 0), (Entry("Bonfire", "Level").Value, Entry("Bonfire", "ProcessCount").Value, Count("Wood")));
        }

        [Fact]
        public void SpeedUpChargesAndFoodGoesIntoHungerUntilFull()
        {
            StartScene();
            Give("RawFish", 2);
            Cook("Bonfire");
            Engine.Step();
            // A speed-up costs 1 dublon and finishes the cook at once.
            Press("slots/Slot0/speedUp");
            Assert.Equal(150 - 1, Dublons);
            Assert.Equal(3, Entry("Bonfire", "Cell0").Value);

            var hunger = Get<PlayerStatus>().Hunger;
            hunger.SetValue(50);
            Press("slots/Slot0/take");
            // The take raises hunger by 20, from 50 to 70, and the 2 other cooked fish go to the
            // inventory.
            Assert.Equal(70, hunger.Value);
            Assert.Equal(2, Count("CookedFish"));

            PickRecipe();
            Press("recipe/cook");
            Engine.Step();
            Press("slots/Slot0/speedUp");
            // With hunger at its maximum the food cannot go into hunger, so the take keeps it in
            // the station.
            hunger.SetValue(hunger.Maximum);
            Press("slots/Slot0/take");
            Assert.Equal(3, Entry("Bonfire", "Cell0").Value);
            Assert.Equal("GoToStatusStoragePopupManager", Get<WindowsController>().Current);

            // Its OK opens that storage's screen.
            Click("PopupPanel/ok");
            Assert.Equal(("StatusStorageManager", "FoodStorage"), (Get<WindowsController>().Current, Get<StationManager>().Current.Name));
        }

        [Fact]
        public void ThirdProcessWaitsForMoreProcesses()
        {
            StartScene();
            Give("RawFish", 1);
            Give("SaltWater", 1);
            Give("Leaf", 2);
            Cook("Bonfire");
            Back();
            Cook("WaterPurifier");
            Back();
            Cook("Loom");

            // Two stations are already busy, so the Loom's slot stays at 1 and both leaves stay in
            // the inventory.
            Assert.Equal(1, Entry("Loom", "Cell0").Value);
            Assert.Equal(2, Count("Leaf"));
            Assert.Equal("NeedMoreProcesses", Get<WindowsController>().LastParam);
            Click("PopupPanel/ok");
            Assert.Equal("StationUpgradableManager", Get<WindowsController>().Current);
        }
    }
}
