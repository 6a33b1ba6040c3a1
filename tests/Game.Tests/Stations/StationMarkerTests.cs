/*
 * Checks the bubble shown over a busy station while the player looks at it. The bubble shows the
 * time left, and clicking it makes that station current again.
 */
using Survival.Controllers;
using Survival.Signals;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Stations
{
    public class StationMarkerTests : StationTest
    {
        [Fact]
        public void StationBubbleShowsItsCookTimerAndOpensTheStationOnClick()
        {
            StartScene();
            Give("RawFish", 1);
            Cook("Bonfire");
            Back();
            Get<PlayerLookAt>().Fire(GameObject.Find("Bonfire").transform.position, 0.1f);
            Engine.Run(0.3f);

            var panel = Marker("Bonfire");
            // The regex allows 29 or 30 seconds, because the 0.3 run may have moved the timer past
            // a second boundary.
            Assert.Matches("^00:(29|30)$", panel.transform.Find("timer").GetComponent<Text>().text);

            // Another station is opened first, so the bubble click has to switch Current back to
            // Bonfire.
            Open("Canopy");
            Back();
            panel.GetComponent<UISimpleButton>().OnPointerClick(null);
            Assert.Equal("Bonfire", Get<StationManager>().Current.Name);
        }
    }
}
