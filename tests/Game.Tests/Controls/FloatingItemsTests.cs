/*
 * Checks floating items: about five seconds in, one appears 10 to 20 from the player, drifts with
 * the current, and while the player is on an island the item count stays the same.
 */
using Survival.Components;
using Survival.Controllers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Controls
{
    public class FloatingItemsTests : ControlsTest
    {
        [Fact]
        public void ItemsComeUpUpstreamDriftWithTheCurrentAndNotOnAnIsland()
        {
            // Slightly past five seconds, so the first item has had time to appear.
            Engine.Run(5.1f);
            var item = Object.FindObjectOfType<PickableComponent>();
            Assert.InRange(Vector3.Distance(item.transform.position, Position), 10, 20);
            var start = item.transform.position;
            Engine.Run(10);
            // Over 10 seconds x moves about 5 and z about 2, a current of roughly 0.5 and 0.2
            // units a second.
            Assert.InRange(item.transform.position.x - start.x, 4.8f, 5.2f);
            Assert.InRange(item.transform.position.z - start.z, 1.8f, 2.2f);

            Get<MovementController>().SetOnIsland(true);
            var floating = Object.FindObjectsOfType<PickableComponent>().Length;
            Engine.Run(6);
            Assert.Equal(floating, Object.FindObjectsOfType<PickableComponent>().Length);
        }
    }
}
