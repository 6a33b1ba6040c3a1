using System;
using System.Collections.Generic;
using System.Reflection;
using DefaultNamespace.Survival.Islands.View;
using Installers;
using InteractableInterface.StandartView;
using Markers;
using Other;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Host
{
    /// <summary>
    /// Builds the objects the Game scene holds (the player with its camera and hands, the boat, the
    /// HUD and its panels; art is blank), then runs the SceneContext with SurvivalInstaller and
    /// activates the scene, as Unity does when it loads the scene.
    /// </summary>
    public static class GameScene
    {
        public static SceneContext Start(string saveFolder)
        {
            Engine.Reset();
            Application.SetPersistentDataPath(saveFolder);
            SceneManager.SetActiveSceneName("Game");
            var root = new GameObject("Game");
            root.SetActive(false);

            var player = Child<CharacterController>(root.transform, "Player").gameObject;
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            var camera = Child<Camera>(player.transform, "Main Camera");
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 1.6f, 0);
            var movement = player.AddComponent<Movement>();
            Set(movement, "_camera", camera.transform);
            Fill(movement);
            Fill(player.AddComponent<Arms>());
            Fill(player.AddComponent<AudioPlayer>());
            Child<Boat>(root.transform, "Boat");
            Child<Opening>(root.transform, "Opening");
            var exit = Child<SphereCollider>(root.transform, "ExitFromScene");
            exit.radius = 330f;
            exit.isTrigger = true;
            exit.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            exit.gameObject.AddComponent<ExitFromScene>();

            var hud = Child<Canvas>(root.transform, "Hud").transform;
            var markers = Child<UIHudMarkerView>(hud, "HudMarkerView");
            markers.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            var marker = markers.GetComponentInChildren<UIMarkerPanel>(true).gameObject;
            marker.AddComponent<InteractableComponentMarker>();
            marker.AddComponent<UISimpleButton>();
            Child<UIHudBeltPanel>(hud, "BeltPanel").GetComponentInChildren<UIContainerDisplay>(true).gameObject.AddComponent<UIButtons>();
            Child<UIHudStatusBar>(hud, "StatusBar");
            Child<UIHudControlsPanel>(hud, "ControlsPanel");
            Child<UIBackpackPanel>(hud, "BackpackPanel");

            var context = Child<SceneContext>(root.transform, "SceneContext");
            context.Installers = new List<MonoInstaller> { context.gameObject.AddComponent<SurvivalInstaller>() };
            context.Run();
            root.SetActive(true);
            Engine.Step();
            return context;
        }

        /// <summary>
        /// A new child object with the component, its serialized references filled with blank ones.
        /// </summary>
        public static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            Fill(component);
            return component;
        }

        public static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        /// <summary>
        /// Gives each empty serialized reference of the component a blank child object holding what
        /// the field names (an image, a text, a prefab...), as the scene's art would; prefabs stay
        /// inactive.
        /// </summary>
        public static void Fill(Component component, int depth = 0)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null && depth < 3)
                    {
                        var value = Blank(field, component.transform, depth);
                        if (value != null)
                        {
                            field.SetValue(component, value);
                        }
                    }
                }
            }
        }

        private static object Blank(FieldInfo field, Transform parent, int depth)
        {
            var type = field.FieldType;
            if (type == typeof(AudioClip))
            {
                return AudioClip.Create(field.Name.TrimStart('_'), 44100, 1, 44100, false);
            }
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            var go = new GameObject(field.Name.TrimStart('_'));
            go.transform.SetParent(parent, false);
            if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                go.SetActive(false);
            }
            if (type == typeof(GameObject))
            {
                return go;
            }
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            Fill(component, depth + 1);
            return component;
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(name);
        }
    }
}
