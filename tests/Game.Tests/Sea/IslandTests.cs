/*
 * Scene tests of islands: the tutorial island played to its end, the start islands saved and
 * restored, a locked island's timer, a trip resumed after time offline, and the island boat that
 * offers a way back to the raft. Each test starts a new game or walks the tutorial first, and most
 * of them quit and restart the scene to check what the save brings back.
 */
using System;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using DefaultNamespace.Survival.Islands;
using DefaultNamespace.Survival.Islands.View;
using DamageSystem;
using Installers;
using Quests;
using Survival.Controllers;
using Survival.Components;
using UnityEngine;
using Xunit;

namespace Game.Tests.Sea
{
    public class IslandTests : SeaTest
    {
        /// <summary>The tutorial quest that runs, as its step is reported.</summary>
        private string Quest => Get<TutorialManager>().CurrentTutorialName();

        [Fact]
        public void TutorialIslandIsPlayedToItsEndThenStartIslandsAreSavedAndRestored()
        {
            StartScene();
            Done("Look", "HookDrop", "HookPull");
            // After the first three steps, island 0 is the tutorial island, with a single Zombie
            // enemy.
            Assert.True(Island(0).GetModel().Index.IsTutorial());
            Assert.Equal("Zombie", Island(0).GetModel().Enemies.Single().Uid);
            Island(0).StartMovingToIsland();
            // 31 s of sailing reach the island, and this starts the island zombie quest.
            Engine.Run(31);
            Assert.True(Get<MovementController>().IsOnIsland());
            Assert.Equal("Tutorial36_IslandZombie", Quest);
            // 100 damage kills the zombie, and 1.1 s later the find boxes quest runs.
            Get<DamageManager>().DoDamage(GameObject.Find("Zombie"), 100);
            Engine.Run(1.1f);
            Assert.Equal("Tutorial37_FindBoxes", Quest);
            var box = UnityEngine.Object.FindObjectsOfType<DropContainerComponent>().First(c => c.Uid == "Barrel");
            // Placing the player on the barrel keeps it in range, and its marker exists before the
            // pickup.
            Player.position = box.transform.position + Vector3.up * 0.5f;
            var marker = Marker(box.gameObject.GetInstanceID().ToString());
            Assert.NotNull(marker);
            Get<OnPickupDropContainer>().Fire(box);
            Assert.Equal("Tutorial38_ReturnToRaft", Quest);
            // Taking its items empties the barrel: it goes with its marker.
            Click("BackpackPanel/container/1");
            Click("BackpackPanel/container/2");
            Engine.Step();
            // Both locals compare equal to null through Unity's overloaded == once their objects
            // are destroyed.
            Assert.True(box == null && marker == null);

            // Back on the raft by the boat, the end quest finishes once started: the tutorial
            // island goes, the start islands come.
            MovePlayerTo(UnityEngine.Object.FindObjectOfType<BoatView>().transform.position);
            // Confirming the popup starts the end quest, which finishes at once and marks the
            // tutorial done.
            Click("PopupPanel/ok");
            Assert.True(Get<TutorialManager>().TutorDone());
            // The four start islands, by index uid, each lie about 400 from the origin.
            Assert.Equal(new[] { "1.1", "1.2", "1.3", "2.1" }, Islands.IslandManagers.Select(m => m.GetModel().Index.GetUid()));
            Assert.All(Islands.IslandManagers, m => Assert.Equal(400f, m.GetModel().position.magnitude, 1));
            // The island ids and each island's container uids are kept to compare after the
            // restart.
            var ids = Ids();
            var containers = Islands.IslandManagers.Select(m => string.Join(",", m.GetModel().Containers.Select(c => c.Uid))).ToArray();
            Engine.Quit();

            StartScene();
            Assert.Equal(ids, Ids());
            Assert.Equal(containers, Islands.IslandManagers.Select(m => string.Join(",", m.GetModel().Containers.Select(c => c.Uid))));
            // Each saved container uid becomes exactly one DropContainerComponent in the restarted
            // scene.
            Assert.Equal(containers.Sum(c => c.Split(',').Length), UnityEngine.Object.FindObjectsOfType<DropContainerComponent>().Length);
        }

        [Fact]
        public void LockedIslandUnlocksWhenItsTimerEndsAfterARestart()
        {
            StartAfterTutorial();
            // The created island appears at index 4 and holds the single saved timer. Sailing to
            // it does nothing while it is locked.
            Islands.CreateIsland(1, false);
            Islands.Save();
            var data = Get<IDataService>();
            var timers = data.GetObject<GameTimer.TimersJson>(GameTimer.SAVE_KEY);
            Assert.Equal(Island(4).GetModel().TimerId, timers.Timers.Single().Id);
            Island(4).StartMovingToIsland();
            Assert.False(Get<Boat>().IsSailing);

            // Setting the timer's end to now makes it expire by the restart, so the island is
            // available and its timer id is 0.
            timers.Timers[0].EndTicks = DateTime.UtcNow.Ticks;
            data.SetObject(GameTimer.SAVE_KEY, timers);
            Engine.Quit();

            StartScene();
            Assert.True(Island(4).GetModel().Available);
            Assert.Equal(0, Island(4).GetModel().TimerId);
        }

        [Fact]
        public void TripResumesShortenedByTimeOfflineAfterATutorialIslandWasSaved()
        {
            StartAfterTutorial();
            // A tutorial island is inserted at the front and saved before the trip starts.
            Islands.IslandManagers.Insert(0, Get<IslandsFabric>().CreateTutorialIsland());
            Islands.Save();
            Island(3).StartMovingToIsland();
            var target = Island(3).GetModel();
            Engine.Run(5f);
            Engine.Quit();

            // As if the game had been closed 10 s ago: 75 left at speed 3 makes 45.
            var data = new Acme.Cloud.DataService.LocalDataService();
            var entry = data.GetObject<IslandSwimSaver.SaveSwimEntry>("swim.to.island");
            Assert.Equal(target.id, entry.IslandId);
            // 5 s of sailing leave 75 to go, and the entry names the target island.
            Assert.Equal(75f, entry.DistanceRemaining, 1);
            // TimeSpan.TicksPerSecond turns the 10 s into the tick units of ExitFromGameTime.
            entry.ExitFromGameTime -= 10 * TimeSpan.TicksPerSecond;
            data.SetObject("swim.to.island", entry);
            data.Save();

            StartScene();
            Assert.Equal(45f, Get<Boat>().Remaining, 0);
            // 15.1 s more at speed 3 cover the 45. The player ends 10 to 15 from the island's
            // position, and the swim entry is gone.
            Engine.Run(15.1f);
            Assert.InRange(Vector3.Distance(Player.position, target.position), 10f, 15f);
            Assert.False(Get<IDataService>().Has("swim.to.island"));
        }

        [Fact]
        public void BoardingTheIslandBoatOpensBackToRaftFarOutOnly()
        {
            StartAfterTutorial();
            Island(0).StartScene();
            var windows = Get<Acme.Gui.Controllers.WindowsController>();
            var boat = GameObject.Find("Island 1.1").GetComponentInChildren<BoatView>().transform;
            var shore = boat.position;
            // The boat is moved to (0, 1.5, 5), close to the origin, and boarding it there opens
            // nothing.
            boat.position = new Vector3(0f, 1.5f, 5f);
            MovePlayerTo(boat.position);
            Assert.Equal(1, windows.OpenWindows());

            boat.position = shore;
            Engine.Step();
            MovePlayerTo(shore);
            // Back at its shore position the boat offers the back-to-raft popup.
            Assert.Equal("BackToRaftPopupManager", windows.Current);

            windows.Back();
            // Swimming back into the ring 330 from the raft offers it too.
            MovePlayerTo(shore.normalized * 330.4f);
            // At 330.4 from the origin the popup opens again.
            Assert.Equal(2, windows.OpenWindows());

            // Its no leaves the player on the island; its yes takes the player to the raft, the
            // island kept, its marker shown.
            Click("PopupPanel/close");
            // The no closes the popup and keeps the player on the island.
            Assert.Equal((1, true), (windows.OpenWindows(), Get<MovementController>().IsOnIsland()));
            // Markers are hidden before the yes, so the island marker found afterwards was shown
            // by the yes.
            Islands.ShowMarkers(false);
            // Stepping to 0.97 of the shore position and back makes the boat trigger the popup
            // again.
            MovePlayerTo(shore * 0.97f);
            MovePlayerTo(shore);
            Click("PopupPanel/ok");
            Assert.Equal((1, false), (windows.OpenWindows(), Get<MovementController>().IsOnIsland()));
            // The yes leaves the player within 4 units of the origin, and the island object is
            // kept.
            Assert.InRange(Player.position.magnitude, 0f, 4f);
            Assert.NotNull(Marker("island." + Island(0).GetModel().id));
            Assert.NotNull(GameObject.Find("Island 1.1"));
        }
    }
}
