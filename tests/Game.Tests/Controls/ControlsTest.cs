using System.Reflection;
using Containers.Controllers;
using Host;
using Survival.Ai.Behaviour.Components;
using Survival.Components;
using Survival.Controllers;
using Survival.Views.UIView;
using UnityEngine;

namespace Game.Tests.Controls
{
    /// <summary>
    /// A new game as the host starts it (the player on the raft over the origin, facing +z, the eye 1.6 above the deck),
    /// with input and world helpers.
    /// </summary>
    public abstract class ControlsTest : SceneTest
    {
        protected ControlsTest()
        {
            StartScene();
        }

        protected UIHudControlsPanel Controls => Get<UIHudControlsPanel>();

        protected Vector3 Position => Get<MovementController>().GetPosition();

        protected string Held => Get<StackContainer>().Selected()?.Thing.Uid.Uid;

        protected static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Engine.Step();
            Input.ReleaseKey(key);
            Engine.Step();
        }

        /// <summary>A host pointer line without its first word, e.g. "drag Stick 0 80".</summary>
        protected static void Pointer(string line)
        {
            Program.Pointer(("pointer " + line).Split(' '));
            Engine.Step();
        }

        protected static void Aim(Component target)
        {
            Input.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
        }

        /// <summary>An object with a unit box collider on the layer, holding T.</summary>
        protected static T Put<T>(string layer, float x, float y, float z) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.position = new Vector3(x, y, z);
            go.AddComponent<BoxCollider>();
            return go.AddComponent<T>();
        }

        protected static PickableComponent Item(string uid, float x, float y, float z, bool special = false)
        {
            var item = Put<PickableComponent>("Item", x, y, z);
            item.Uid = uid;
            item.Special = special;
            return item;
        }

        protected static float Health(GameObject enemy)
        {
            return (float)typeof(Mortal).GetField("_health", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(enemy.GetComponent<Mortal>());
        }
    }
}
