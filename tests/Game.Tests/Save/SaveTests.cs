/*
 * Scene tests of player saving: the autosave interval, saves on pause, quit and scene change, and
 * respawn after a death. Saved reads the "Player" object back through a new LocalDataService, so
 * each check sees what was last written and not the live state. DieAfterNewGame starts and quits a
 * new game, then edits the stored player into a dead one with hunger 10, two saved items and a
 * respawn type. It writes that player under both "Player" and "Player.Data", sets or deletes the
 * backpack entry, saves, and starts the scene again so the respawn runs on load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acme.Cloud.DataService;
using Construct;
using Containers.Controllers;
using Installers;
using LoadLevelManager;
using Observer;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Models;
using Survival.Views;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Save
{
    public class SaveTests : SceneTest
    {
        private static PlayerJson Saved()
        {
            return new LocalDataService().GetObject<PlayerJson>("Player");
        }

        // A saved new game whose player then died, keeping items, with an emptied backpack or the
        // one given.
        private void DieAfterNewGame(RespawnType respawn, List<ItemEntry> backpack = null)
        {
            StartScene();
            Engine.Quit();
            var data = new LocalDataService();
            var player = data.GetObject<PlayerJson>("Player");
            player.IsDie = true;
            player.RespawnType = respawn;
            player.Hunger.Value = 10;
            player.SavedItems = new List<Ingredient>
            {
                new Ingredient { Thing = new ThingType("Rope"), Amount = 3 },
                new Ingredient { Thing = new ThingType("Pumpkin"), Amount = 2 }
            };
            data.SetObject("Player", player);
            data.SetObject("Player.Data", player);
            // With no backpack given the stored backpack is deleted, which leaves the respawned
            // one to be built from scratch.
            if (backpack == null) data.Delete("Container.Backpack");
            else data.SetObject("Container.Backpack", backpack);
            data.Save();
            StartScene();
        }

        [Fact]
        public void AutosavePauseQuitAndLeavingSaveTheClockAndARestartLoadsTheNewGame()
        {
            StartScene();
            Assert.Equal(150, Dublons);
            Assert.Equal(9, Get<Builder>().Sections.Count);
            // At 14 s the saved clock is still 0, and by 16 s an autosave has stored between 15
            // and 16.1. The interval therefore ends between those two run lengths.
            Engine.Run(14);
            Assert.Equal(0, Saved().CurrentWorldTime);
            Engine.Run(2);
            Assert.InRange(Saved().CurrentWorldTime, 15f, 16.1f);

            Engine.Run(3);
            // Pausing and one step store the clock at about 19 s without waiting for the next
            // interval.
            Engine.Pause(true);
            Engine.Step();
            Assert.InRange(Saved().CurrentWorldTime, 19f, 19.1f);

            Engine.Run(2);
            // Quitting saves as well, and in this first session the total play time equals the
            // world time.
            Engine.Quit();
            var quitTime = Saved().CurrentWorldTime;
            Assert.InRange(quitTime, 21f, 21.1f);
            Assert.Equal(quitTime, Saved().TotalPlayerTime);

            StartScene();
            // The restarted scene resumes the world clock within 0.1 s of the quit time, as a
            // returning player with the same dublons and sections.
            Assert.InRange(Get<ObserverManager>().GetObserver<float>("WorldTime").Value, quitTime, quitTime + 0.1f);
            Assert.False(Get<PlayerManager>().IsNewPlayer);
            Assert.Equal(150, Dublons);
            Assert.Equal(9, Get<Builder>().Sections.Count);
            // The launch statistic counts both scene starts.
            Assert.Equal(2, Get<StatisticsManager>().GetGlobalEntry("player.gameLaunch").Count);

            var worldTime = Get<ObserverManager>().GetObserver<float>("WorldTime");
            Engine.Run(3);
            // Loading the Map scene builds a new WorldTime observable and stores the 3 extra
            // seconds.
            Get<LevelManager>().LoadScene("Map");
            Assert.NotSame(worldTime, Get<ObserverManager>().GetObserver<float>("WorldTime"));
            Assert.InRange(Saved().CurrentWorldTime, quitTime + 3f, quitTime + 3.1f);
            // Reads the installer's private static OnQuit delegate by reflection. No handler on it
            // may target a SaveGameManager after the scene is left, and a null delegate counts as
            // an empty list.
            var onQuit = (System.Delegate)typeof(SurvivalInstaller).GetField("OnQuit", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.DoesNotContain(onQuit?.GetInvocationList() ?? new System.Delegate[0], handler => handler.Target is SaveGameManager);
        }

        [Fact]
        public void WithoutThePlayerTheAutosaveStillWaitsItsInterval()
        {
            StartScene();
            // The Movement component is destroyed. After 16 s the game-time statistic still reads
            // 1, the test's sign that the autosave still ran on its interval.
            Object.Destroy(Get<Movement>());
            Engine.Run(16);
            Assert.Equal(1, Get<StatisticsManager>().Get("player.gameTime"));
        }

        [Fact]
        public void VideoRespawnGivesFullStatsStartKitAndNonSeasonalSavedItems()
        {
            DieAfterNewGame(RespawnType.Video);
            var status = Get<PlayerStatus>();
            Assert.Equal(status.Hunger.Maximum, status.Hunger.Value);
            Assert.Equal(status.Health.Maximum, status.Health.Value);
            var backpack = Get<ContainersFactory>().Get("Backpack").Storage.Cells;
            var held = new List<string>();
            foreach (var cell in backpack)
            {
                if (!cell.IsEmpty()) held.Add(cell.Thing.Uid.Uid + ":" + cell.Quantity);
            }
            // The start kit of Wood 5, Plastic 5 and CookedFish 2 comes first, then the saved Rope
            // 3. The saved Pumpkin 2 is not given back.
            Assert.Equal(new[] { "Wood:5", "Plastic:5", "CookedFish:2", "Rope:3" }, held);
            Assert.Equal("Hook", Belt[0].Thing.Uid.Uid);
            Assert.False(Saved().IsDie);
        }

        [Fact]
        public void VideoRespawnPutsItemsOnlyInEmptyBackpackCells()
        {
            // Twenty cells, each holding one Leaf except cells 1 and 19, which stay empty.
            var backpack = Enumerable.Range(0, 20).Select(i => i == 1 || i == 19 ? new ItemEntry() : new ItemEntry { Uid = "Leaf", Count = 1 }).ToList();
            DieAfterNewGame(RespawnType.Video, backpack);
            var cells = Get<ContainersFactory>().Get("Backpack").Storage.Cells;
            // The first two respawn items land in the two empty cells in order, and all 18 Leaf
            // cells stay as they were.
            Assert.Equal(("Wood", "Plastic"), (cells[1].Thing.Uid.Uid, cells[19].Thing.Uid.Uid));
            Assert.Equal(18, cells.Count(c => c.Thing.Uid.Uid == "Leaf"));
        }

        [Fact]
        public void NewGameDeathGoesToGameOver()
        {
            // A NewGame respawn type sends the dead save to the GameOver scene, and the save stays
            // marked dead.
            DieAfterNewGame(RespawnType.NewGame);
            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
            Assert.True(Saved().IsDie);
        }
    }
}
