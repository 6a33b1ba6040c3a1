using Construct;
using Statistics;
using Survival.Controllers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : SceneTest
    {
        [Fact]
        public void NewGameGivesDublonsAndRaftAndRestartLoadsThem()
        {
            StartScene();
            Assert.Equal(150, Get<PlayerManager>().GetPlayerJson().Dublon);
            Assert.Equal(9, Get<Builder>().Sections.Count);
            Engine.Quit();

            StartScene();
            Assert.False(Get<PlayerManager>().IsNewPlayer);
            Assert.Equal(150, Get<PlayerManager>().GetPlayerJson().Dublon);
            Assert.Equal(9, Get<Builder>().Sections.Count);
            Assert.Equal(2, Get<StatisticsManager>().GetGlobalEntry("player.gameLaunch").Count);
        }
    }
}
