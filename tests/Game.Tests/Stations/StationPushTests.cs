/*
 * Checks that pausing schedules a local push for each busy station. Pausing again cancels those
 * pushes and schedules new ones.
 */
using System.Linq;
using Push.Local;
using UnityEngine;
using Xunit;

namespace Game.Tests.Stations
{
    public class StationPushTests : StationTest
    {
        [Fact]
        public void PauseSendsOnePushPerBusyStationAndCancelsThemAtTheNextPause()
        {
            StartScene();
            Give("RawFish", 1);
            Give("SaltWater", 1);
            Cook("Bonfire");
            Back();
            Cook("WaterPurifier");
            var pushes = Get<LocalPushController>().Scheduled;

            Engine.Pause(true);
            // Two busy stations give exactly two scheduled pushes, 101 and 102.
            Assert.Equal(new[] { 101, 102 }, pushes.Keys.OrderBy(k => k));
            Assert.Equal("Your food is ready", pushes[101].Text);
            Assert.Equal("Water purifier", pushes[102].Title);
            // The range allows for time that passes between cooking and the pause.
            Assert.InRange(pushes[102].Seconds, 38, 40);

            Engine.Pause(false);
            Engine.Pause(true);
            // After a resume, the second pause has replaced 101 and 102 with 103 and 104.
            Assert.Equal(new[] { 103, 104 }, pushes.Keys.OrderBy(k => k));
        }
    }
}
