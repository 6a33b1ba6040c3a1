/*
 * Checks movement and turning: a joystick drag clamped to its rim walks at 3 units a second,
 * keyboard axes walk once the stick is released, leaving the raft drops to swimming at -0.5 and
 * walking back climbs on at 1.25, and touchpad and mouse deltas turn the yaw.
 */
using Survival.Activities;
using UnityEngine;
using Xunit;

namespace Game.Tests.Controls
{
    public class MovementTests : ControlsTest
    {
        [Fact]
        public void StickDragWalksAtMostFullSpeedAndKeyboardAxesWalkWhenNotDragged()
        {
            Pointer("down Stick 0 0");
            // Twice the knob's radius ahead: clamped to the rim, full speed (3 a second).
            Pointer("drag Stick 0 160");
            Engine.Run(1);
            Assert.InRange(Position.z, 2.9f, 3.1f);
            Pointer("up Stick 0 0");
            var stop = Position;

            // Once the stick is released, the Horizontal axis walks along x at the same 3 a second
            // and leaves z unchanged to 3 places.
            Input.SetAxis("Horizontal", 1);
            Engine.Run(1);
            Assert.InRange(Position.x - stop.x, 2.9f, 3.1f);
            Assert.Equal(stop.z, Position.z, 3);
        }

        [Fact]
        public void WalkingOffTheRaftSwimsAndSwimmingBackClimbsOnIt()
        {
            Pointer("down Stick 0 0");
            Pointer("drag Stick 0 160");
            Engine.Run(1);
            // Three units ahead is off the raft, so the player floats at -0.5 and Swimming becomes
            // current.
            Assert.Equal(-0.5f, Position.y, 3);
            Assert.IsType<Swimming>(Controls.Current);

            // Dragging back toward -z for half a second reaches the raft again, which lifts the
            // player to deck height 1.25 and ends the swimming.
            Pointer("drag Stick 0 -160");
            Engine.Run(0.5f);
            Assert.Equal(1.25f, Position.y, 3);
            Assert.IsType<Nothing>(Controls.Current);
        }

        [Fact]
        public void TouchpadDragAndMouseAxesTurnThePlayer()
        {
            // Delta 100 is scaled by 0.1 and the pad's 0.3, times the turn speed 3: 9 degrees a frame.
            Pointer("drag Touchpad 0 0 100 0");
            Engine.Step();
            Assert.Equal(9f, Player.eulerAngles.y, 2);
            // After the pad is released, further steps leave the yaw where it stopped.
            Pointer("up Touchpad 0 0");
            Engine.Step();
            var yaw = Player.eulerAngles.y;
            Engine.Step();
            Assert.Equal(yaw, Player.eulerAngles.y, 2);

            // The check is against the yaw measured after the pad stopped, so only the mouse
            // turning counts toward the 0.9 degrees.
            Input.SetAxis("Mouse X", -1);
            Engine.Step();
            Engine.Step();
            Assert.Equal(yaw - 0.9f, Player.eulerAngles.y, 2);
        }
    }
}
