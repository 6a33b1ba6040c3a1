/*
 * Scene tests at sea for drop containers and their HUD markers. MakeContainer instantiates a
 * container of the given uid and type, places it the given distance in front of the player and
 * registers it with DropContainerManager. Panel finds a marker by the object's instance id. Take
 * clicks a backpack panel cell, Shown reads the label of each item cell, and Count asks the stack
 * container how many of a thing the player holds. The tests cover opening range, a chest breaking
 * and going, dublon chests, island markers against distance and pause, and the island marker that
 * starts a trip.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Containers.Controllers;
using DefaultNamespace.Survival.Islands.Data;
using DefaultNamespace.Survival.Islands.View;
using Installers;
using Markers;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = Survival.Controllers.DropContainerManager.Container.ContainerType;

namespace Game.Tests.Sea
{
    public class ContainerAndMarkerTests : SeaTest
    {
        private WindowsController Windows => Get<WindowsController>();

        private DropContainerComponent MakeContainer(string uid, Type type, float distance)
        {
            var container = Object.Instantiate(IslandsEnvironmentObjects.CreateDropContainer(uid, type));
            container.transform.position = Player.position + Vector3.forward * distance;
            container.gameObject.SetActive(true);
            Get<DropContainerManager>().CreateContainer(container);
            return container;
        }

        private GameObject Panel(Object target)
        {
            // Markers use the instance id as a string uid, so this returns null once the marker is
            // gone.
            return Marker(target.GetInstanceID().ToString());
        }

        private int Count(string uid)
        {
            return Get<StackContainer>().Count(new ThingType(uid));
        }

        private void Take(int cell)
        {
            // The click path numbers cells from 1, so cell 0 clicks "BackpackPanel/container/1".
            Click("BackpackPanel/container/" + (cell + 1));
        }

        private string[] Shown()
        {
            return Get<UIBackpackPanel>().GetComponentsInChildren<UIItemCell>().Select(c => c.GetComponentInChildren<Text>().text).ToArray();
        }

        [Fact]
        public void ContainerOpensOnlyInRangeByItsTypeAndBreaksAndGoes()
        {
            StartScene();
            var states = new List<ScreenState>();
            Get<ScreenStateChange>().Listen(states.Add);
            var manager = Get<DropContainerManager>();
            var chest = MakeContainer("Chest", Type.StorageClose, 2f);
            // From 2 units away the pickup opens nothing, and the open window count stays at 1.
            Get<OnPickupDropContainer>().Fire(chest);
            Engine.Run(1.1f);
            Assert.Equal(1, Windows.OpenWindows());

            // At 1 unit the pickup first plays the opening animation, and the window only opens
            // after about 1.1 s.
            chest.transform.position = Player.position + Vector3.forward;
            Get<OnPickupDropContainer>().Fire(chest);
            Assert.True(Get<Survival.Views.Opening>().IsPlaying);
            Assert.Equal(1, Windows.OpenWindows());
            Engine.Run(1.1f);
            // The screen state changed exactly once, to Backpack.
            Assert.Equal(ScreenState.Backpack, states.Single());
            Assert.Equal(("BackpackManager", "DropContainerClosed"), (Windows.Current, (string)Windows.LastParam));
            Assert.Equal(new[] { "3", "2" }, Shown());

            // Taking an item breaks the closed chest; what is left shows when it opens again, and
            // taking the last one removes the chest (its object stays) and closes the window.
            Take(0);
            // Taking one item turns the closed chest into a StorageOpen one.
            Assert.Equal(Type.StorageOpen, manager.Current.Type);
            Windows.Back();
            Assert.Equal(ScreenState.SURVIVAL, states.Last());
            Get<OnPickupDropContainer>().Fire(chest);
            Engine.Run(1.1f);
            Assert.Equal("DropContainer", Windows.LastParam);
            // Reopened, the chest passes "DropContainer" as the window param and shows its taken
            // first cell with an empty label.
            Assert.Equal(new[] { "", "2" }, Shown());
            Take(0);
            // Clicking the empty cell changes nothing, and the window stays open.
            Assert.Equal(2, Windows.OpenWindows());
            Take(1);
            Engine.Step();
            // Unity's overloaded == makes the destroyed component equal null, while its game
            // object is still found by name.
            Assert.True(chest == null);
            Assert.NotNull(GameObject.Find("Chest(Clone)"));
            Assert.Equal(1, Windows.OpenWindows());
            // The chest's 3 Scrap and 2 Rope have reached the player's stack.
            Assert.Equal((3, 2), (Count("Scrap"), Count("Rope")));

            // A dublon chest's dublons are taken on its OK and the chest goes.
            var dublons = MakeContainer("DublonChest", Type.Dublon, 1f);
            Get<OnPickupDropContainer>().Fire(dublons);
            Assert.Equal("DublonChestOpenManager", Windows.Current);
            Click("PopupPanel/ok");
            Engine.Step();
            // 175 is the 150 dublons of a new game plus the chest's 25. The popup is gone, and so
            // is the chest.
            Assert.Equal((175, 1), (Dublons, Windows.OpenWindows()));
            Assert.True(dublons == null);
        }

        [Fact]
        public void IslandContainerMarkersFollowDistanceAndPauseTakeTheirContainerAndGoWithIt()
        {
            StartAfterTutorial();
            var containers = GameObject.Find("Island 1.1").GetComponentsInChildren<DropContainerComponent>();
            Assert.All(containers, c => Assert.NotNull(Panel(c.gameObject)));
            var container = containers[0];
            var panel = Panel(container.gameObject);

            // Sets the player the given distance behind the container along forward, then runs
            // 0.04 s so markers update.
            void StandBack(float distance)
            {
                Player.position = container.transform.position - Vector3.forward * distance;
                Engine.Run(0.04f);
            }

            StandBack(8f);
            // At 8 units the marker is hidden, and at 1.2 units it shows.
            Assert.False(panel.activeSelf);
            StandBack(1.2f);
            Assert.True(panel.activeSelf);
            // Pausing hides the marker, and resuming shows it again.
            Get<Pause>().Fire(true);
            Engine.Run(0.04f);
            Assert.False(panel.activeSelf);
            Get<Pause>().Fire(false);
            Assert.True(panel.activeSelf);

            // The game goes on when it is resumed during an attack that began in the pause.
            Get<Pause>().Fire(true);
            Get<SharkAttacked>().Fire(true);
            Get<Pause>().Fire(false);
            Get<SharkAttacked>().Fire(false);
            // After the resume and the end of the attack, the marker again follows distance.
            StandBack(8f);
            Assert.False(panel.activeSelf);
            StandBack(1.2f);

            // Clicking the marker opens its container window once the opening time has passed.
            panel.GetComponent<UISimpleButton>().Click();
            Engine.Run(1.1f);
            Assert.Equal(2, Windows.OpenWindows());

            // FullDestroy removes the container, and one step later its marker is gone too.
            Get<DropContainerManager>().FullDestroy(container);
            Engine.Step();
            Assert.Null(Panel(container.gameObject));
        }

        [Fact]
        public void IslandMarkerAtScreenCentreStartsTheTrip()
        {
            StartAfterTutorial();
            Player.position = Vector3.up;
            var hud = Get<HudMarkerManager>();
            // Looking straight up puts no island marker at the screen centre, so nothing runs.
            Get<PlayerLookAt>().Fire(Vector3.up * 100f, 0f);
            Engine.Run(0.04f);
            Assert.False(hud.RunIslandMarker());

            Get<PlayerLookAt>().Fire(Island(1).GetModel().position + Vector3.up * 5f, 0f);
            Engine.Run(0.04f);
            // Looking 5 units above island 1 runs its marker, which sets the boat sailing with the
            // island's distance left.
            Assert.True(hud.RunIslandMarker());
            Assert.True(Get<Boat>().IsSailing);
            Assert.Equal(Island(1).GetModel().Distance, Get<Boat>().Remaining, 0);
        }
    }
}
