/*
 * Checks the ambient scene objects. The dolphin crosses along z and returns, the seagull circles
 * at a radius of 4, the city audio follows pause, and the audio player keeps its last clip.
 */
using Acme.Gui.Signals;
using Other;
using UnityEngine;
using Xunit;

namespace Game.Tests.Widgets
{
    public class AmbientTests : SceneTest
    {
        [Fact]
        public void DolphinSwimsToTheFarEndAndBackAndSeagullCircles()
        {
            StartScene();
            var dolphin = Object.FindObjectOfType<Dolphin>().transform;
            var seagull = Object.FindObjectOfType<AnimationMoveCircle>().transform;
            // The dolphin starts at z = −100, within one decimal place.
            Assert.Equal(-100, dolphin.position.z, 1);
            // A fixed step of 3 makes the physics move in large increments over each run.
            Time.fixedDeltaTime = 3;

            Engine.Run(600, 3);
            // After the first run the dolphin is at the far end, z = 100.
            Assert.Equal(100, dolphin.position.z, 1);
            // The seagull stays at a distance of 4 from the origin, which keeps it on the circle.
            Assert.Equal(4, seagull.position.magnitude, 3);
            var point = seagull.position;

            Engine.Run(600, 3);
            Assert.Equal(new Vector3(-7, -2, -100), dolphin.position);
            Assert.Equal(4, seagull.position.magnitude, 3);
            // Its position has changed, so it is moving around the circle and not standing still.
            Assert.NotEqual(point, seagull.position);
        }

        [Fact]
        public void CityAudioPausesWithTheGameAndPlayerKeepsItsLastClip()
        {
            StartScene();
            var city = Object.FindObjectOfType<CitySounds>().GetComponentInChildren<AudioSource>();
            Assert.True(city.isPlaying);
            Get<Pause>().Fire(true);
            Assert.False(city.isPlaying);
            Get<Pause>().Fire(false);
            Assert.True(city.isPlaying);

            var player = Get<AudioPlayer>();
            player.Play(AudioClip.Create("splash", 44100, 1, 44100, false));
            // Playing null keeps the previous clip and leaves it playing.
            player.Play(null);
            Assert.Equal("splash", player.ClipName);
            Assert.True(player.IsPlay);
            player.PlayConsume();
            Assert.Equal("consume", player.ClipName);
        }
    }
}
