/*
 * Builds widgets in the scene or as bare GameObjects, sends them clicks and key presses, and then
 * reads their images, texts, sliders and active flags. The helpers find named children and send
 * pointer clicks through the Unity event system.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Market;
using Containers.Controllers;
using Host;
using InteractableDescription.Views;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Controll;
using Things.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Widgets
{
    public class WidgetTests : SceneTest
    {
        /// <summary>
        /// Finds the child with the given name and returns its component of type T.
        /// </summary>
        private static T Part<T>(Component widget, string name) where T : Component
        {
            return widget.transform.Find(name).GetComponent<T>();
        }

        /// <summary>
        /// Reads the child's own active flag, not whether it is active in the hierarchy.
        /// </summary>
        private static bool Shown(Component widget, string name)
        {
            return widget.transform.Find(name).gameObject.activeSelf;
        }

        /// <summary>
        /// With no name the click goes to the widget itself, otherwise to its named child.
        /// </summary>
        private static void Click(Component widget, string name = null)
        {
            ExecuteEvents.Execute(name == null ? widget.gameObject : widget.transform.Find(name).gameObject,
                new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// The icon is the uid in lower case, so a test can compare it with sprite or icon names.
        /// </summary>
        private static Item Made(string uid)
        {
            return new Item { Uid = new ThingType(uid), Icon = uid.ToLower() };
        }

        [Fact]
        public void BeltDisplayShowsTheBeltAndReportsClicksAndKeys()
        {
            StartScene();
            var display = GameObject.Find("BeltPanel").GetComponentInChildren<UIContainerDisplay>();
            var belt = Get<ContainersFactory>().Get("Belt").Storage;
            var cells = display._cells;
            // Each belt slot has one active cell.
            Assert.Equal(belt.Length, cells.Count(c => c.gameObject.activeSelf));
            Assert.Equal("hook", Part<Image>(cells[0], "icon").sprite.name);

            // Setting 50 on cell 1 should fill its durability slider to 0.5.
            belt.Cells[1].Set(belt.Cells[1].Thing, 1, 50);
            Click(cells[1]);
            Assert.True(belt.Cells[1].Selected && Shown(cells[1], "selection") && Shown(cells[1], "durability"));
            Assert.Equal(0.5f, Part<Slider>(cells[1], "durability").value);
            // The 1 key selects the first cell and moves the selection away from cell 1.
            Input.PressKey(KeyCode.Alpha1);
            Engine.Step();
            Assert.True(belt.Cells[0].Selected && !Shown(cells[1], "selection"));

            // A key action that binds another during dispatch leaves the next action its press.
            var buttons = new GameObject("Keys").AddComponent<UIButtons>();
            var pressed = 0;
            buttons.Listen(new KeyAction(KeyCode.Alpha2, () => buttons.Listen(new KeyAction(KeyCode.Alpha3, () => { }))));
            buttons.Listen(new KeyAction(KeyCode.Alpha2, () => pressed++));
            Input.PressKey(KeyCode.Alpha2);
            Engine.Step();
            // The counter is exactly 1, so the second listener ran once.
            Assert.Equal(1, pressed);

            var count = cells.Count;
            // A storage of size 1 leaves a single cell active.
            display.Initialize(new Storage(new Storage.Settings { Size = 1 }));
            Assert.Equal(1, cells.Count(c => c.gameObject.activeSelf));
            display.Initialize(belt);
            // Going back to the belt reuses the existing cells and creates no new ones.
            Assert.Equal(count, cells.Count);
            Assert.True(cells.All(c => c.gameObject.activeSelf));
        }

        [Fact]
        public void RecipeCellShowsResultIngredientsAndWhetherItCanBeMade()
        {
            StartScene();
            var root = new GameObject("Cells");
            // The root is inactive during injection, so the cell's Unity start-up callbacks run
            // only after its fields are injected, when the root is activated.
            root.SetActive(false);
            var cell = GameScene.Child<UIRecipieCell>(root.transform, "Recipe");
            // Three ingredient images named 0 to 2 are created under resourceGrid.
            var slots = Enumerable.Range(0, 3).Select(i => GameScene.Child<Image>(cell.transform.Find("resourceGrid"), "" + i)).ToArray();
            Container.InjectGameObject(cell.gameObject);
            root.SetActive(true);
            var items = Get<Items>();
            cell.Set(new StationRecipe
            {
                Consume = new[] { Need(items.Get("RawFish"), 1), Need(items.Get("Wood"), 2) },
                Result = new[] { Need(items.Get("CookedFish"), 1) }
            }, false);

            Assert.Equal("cooked_fish", Part<Image>(cell, "recipieIcon").sprite.name);
            Assert.Equal("Cooked fish", Part<Text>(cell, "recipieLable").text);
            Assert.Equal(new[] { "raw_fish", "wood" }, slots.Take(2).Select(s => s.sprite.name));
            // Only two ingredients are shown, so the third slot is hidden.
            Assert.False(slots[2].gameObject.activeSelf);
            Assert.True(Shown(cell, "blockedSprite"));
        }

        [Fact]
        public void BonfireDisplaysStopReportingOnUnlistenAndReportBack()
        {
            // The other buttons report through the station screen (StationScreenTests).
            var display = GameScene.Child<UIBonfireProgressContainerDisplay>(null, "Progress");
            var slot = GameScene.Child<UIBonfireProgressSlot>(display.transform, "0");
            // The slot array is assigned directly, because the display is built without a scene.
            GameScene.Set(display, "_slots", new[] { slot });
            var reports = new List<string>();
            display.Listen(i => reports.Add("buy" + i), i => reports.Add("take" + i), i => reports.Add("speedUp" + i), i => reports.Add("firstBuy" + i));
            // Unlisten is called before the click, so the take press is not reported.
            display.Unlisten();
            Click(slot, "take");
            var result = GameScene.Child<UIBonfireResultDisplay>(null, "Result");
            result.Listen(() => reports.Add("back"), () => reports.Add("cook"));
            Click(result, "back");
            // Only the result display's back button is reported.
            Assert.Equal(new[] { "back" }, reports);
        }

        [Fact]
        public void ShopVideoAndIngredientCellsShowTheirDataAndReportClicks()
        {
            var offer = GameScene.Child<UIRegularIAPCell>(null, "Offer");
            var goods = new Goods();
            var bought = new List<Goods>();
            offer.Set("Chest", "chest", "1234567", "$9.99", "-20%");
            offer.Listen(bought.Add, goods);
            Click(offer, "buyButton");
            // After Unlisten, Click adds nothing more, so bought holds one item.
            offer.Unlisten();
            offer.Click();
            // The count is split into groups of three with spaces.
            Assert.Equal("1 234 567", Part<Text>(offer, "count").text);
            Assert.Equal(new[] { goods }, bought);

            var video = GameScene.Child<UIVideoCell>(null, "Video");
            var shown = 0;
            video.Listen(() => shown++);
            Click(video, "showButton");
            // Step 2 shows as 2/3, and the timer is hidden.
            video.SwitchTimer(2);
            Assert.Equal("2/3", Part<Text>(video, "step").text);
            Assert.False(Shown(video, "timer"));
            Assert.Equal(1, shown);

            var slot = new GameObject("Slot");
            var description = slot.AddComponent<ItemObjectFindDescription>();
            var ingredient = slot.AddComponent<UIUpgradableResultSlot>();
            GameScene.Fill(ingredient);
            ingredient.Set(Made("Wood"), "3", false);
            // Passing false colours the count red.
            Assert.Equal(Color.red, Part<Text>(ingredient, "count").color);
            // The ingredient's item also reaches the description component on the same GameObject.
            Assert.Equal("wood", description.Item.Icon);

            var fading = new GameObject("Fading").AddComponent<UIAlphaDecaying>();
            // A new fading widget starts fully transparent and inactive.
            Assert.Equal(0, fading.GetComponent<CanvasGroup>().alpha);
            Assert.False(fading.gameObject.activeSelf);
        }
    }
}
