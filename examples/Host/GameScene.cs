/*
 * Builds the Game scene's object tree in code and starts it. Start makes each object under an
 * inactive root through Child, which adds the component and has Fill give each empty serialized
 * object reference a blank child, recursing through Blank up to three levels. Set writes fields by
 * reflection that blanks cannot supply, such as arrays, numbers and real references. Only after
 * the SceneContext has run its installer is the root activated and one engine step taken, so
 * components wake with their references and injections in place.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Acme.Joys;
using DefaultNamespace.Survival.Islands.View;
using InteractableDescription.Views;
using Installers;
using LocalPushNotification.StationPush;
using InteractableInterface.StandartView;
using Markers;
using Other;
using Plugins.Extensions.CrossPromoModule;
using Survival.Models;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using Survival.Widgets.UI.Controll;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
        /// <summary>Where the cross promotion's manifest and pictures are asked for.</summary>
        public static string CrossPromoAddress = "http://127.0.0.1:8080/crosspromo/";

        /// <summary>
        /// The data path is set before any object or context exists, so a LocalDataService made
        /// during injection reads its file from saveFolder. The returned context's Container lets
        /// the caller resolve services.
        /// </summary>
        public static SceneContext Start(string saveFolder)
        {
            Engine.Reset();
            Application.SetPersistentDataPath(saveFolder);
            SceneManager.SetActiveSceneName("Game");
            var root = new GameObject("Game");
            // Kept inactive while it is built: in Unity, components under an inactive object get
            // no Awake or OnEnable until it is activated near the end of Start, after injection.
            root.SetActive(false);

            var player = Child<CharacterController>(root.transform, "Player").gameObject;
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            // Over the raft's first section, as Respawn places the player; it settles on the deck.
            player.transform.position = Vector3.up;
            var camera = Child<Camera>(player.transform, "Main Camera");
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0, 0.6f, 0);
            var movement = player.AddComponent<Movement>();
            // Set comes before Fill because Fill fills only null fields, so the real camera is
            // kept instead of a blank child being made for _camera.
            Set(movement, "_camera", camera.transform);
            Fill(movement);
            Fill(player.AddComponent<Arms>());
            Fill(player.AddComponent<AudioPlayer>());
            Child<Boat>(root.transform, "Boat");
            Child<Opening>(root.transform, "Opening");
            Child<WaterMove>(root.transform, "Water");
            Child<Dolphin>(root.transform, "Dolphin");
            var circle = Child<AnimationMoveCircle>(root.transform, "Seagull");
            Set(circle, "_speed", 0.5f);
            Set(circle, "_radius", 4f);
            // The AudioSource is searched on CitySounds and its children, inactive ones included;
            // the clip is one second of mono sound (44100 samples at 44100 Hz) and loops.
            var city = Child<CitySounds>(root.transform, "CitySounds").GetComponentInChildren<AudioSource>(true);
            city.clip = AudioClip.Create("city", 44100, 1, 44100, false);
            city.loop = true;
            // Parented to null, so it sits at the scene root outside the inactive Game root.
            // folderPath is a string, which Fill never fills, so it stays unset until this Set.
            Set(Child<CrossPromoManager>(null, "CrossPromo"), "folderPath", CrossPromoAddress);
            var exit = Child<SphereCollider>(root.transform, "ExitFromScene");
            exit.radius = 330f;
            exit.isTrigger = true;
            // On Ignore Raycast so raycasts pass through the 330-unit trigger sphere.
            exit.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            exit.gameObject.AddComponent<ExitFromScene>();

            var hud = Child<Canvas>(root.transform, "Hud").transform;
            var markers = Child<UIHudMarkerView>(hud, "HudMarkerView");
            // The HUD is no window: it has no close control.
            UnityEngine.Object.DestroyImmediate(markers.transform.Find("close").gameObject);
            // Centred on the screen, e.g. a 1920 by 1080 screen puts it at (960, 540).
            markers.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            var marker = markers.GetComponentInChildren<UIMarkerPanel>(true).gameObject;
            marker.AddComponent<InteractableComponentMarker>();
            marker.AddComponent<UISimpleButton>();
            Child<UIHudBeltPanel>(hud, "BeltPanel").GetComponentInChildren<UIContainerDisplay>(true).gameObject.AddComponent<UIButtons>();
            Child<UIHudStatusBar>(hud, "StatusBar");
            Child<UIHudControlsPanel>(hud, "ControlsPanel");
            Child<UIHudTextMessage>(hud, "TextMessage");
            var tutorial = Child<UITutorialView>(hud, "Tutorial");
            tutorial.GetComponentInChildren<Image>(true).gameObject.SetActive(false);
            var steps = new List<UITutorialElement>();
            // Each step's Uid is its name; steps start hidden and are stored in this order: Look,
            // HookDrop, HookPull.
            foreach (var uid in new[] { "Look", "HookDrop", "HookPull" })
            {
                var step = Child<UITutorialElement>(tutorial.transform, uid);
                step.Uid = uid;
                step.gameObject.SetActive(false);
                steps.Add(step);
            }
            // _tutorial is an array, which Blank never makes, so it is set here once the steps
            // exist.
            Set(tutorial, "_tutorial", steps.ToArray());
            StationPanels(hud);
            Child<StationPushListener>(root.transform, "StationPushListener");
            // Find returns null, and this line throws, unless the stick's filled references
            // include a child named touchObject.
            Child<UIStick>(hud, "Stick").transform.Find("touchObject").gameObject.AddComponent<RectTransform>();
            Child<UITouchpad>(hud, "Touchpad");
            Child<UIButtons>(hud, "Buttons").gameObject.AddComponent<UIGameWorldRaycast>();
            Child<UIBackpackPanel>(hud, "BackpackPanel").gameObject.SetActive(false);
            Child<UIPopupPanel>(hud, "PopupPanel").gameObject.SetActive(false);

            var context = Child<SceneContext>(root.transform, "SceneContext");
            // Replaces any installers with the SurvivalInstaller alone; Run installs and injects
            // while the root is still inactive, then activation and one Step give the scene its
            // first frame.
            context.Installers = new List<MonoInstaller> { context.gameObject.AddComponent<SurvivalInstaller>() };
            context.Run();
            root.SetActive(true);
            Engine.Step();
            return context;
        }

        /// <summary>
        /// The station screens, hidden until opened: four slots of four states, the input and
        /// output storages, a recipe cell with three ingredient images, an upgrade ingredient.
        /// </summary>
        private static void StationPanels(Transform hud)
        {
            var panel = Child<UIStationUpgradablePanel>(hud, "StationUpgradablePanel");
            // Found among inactive objects too; it must exist, as the panel's filled references
            // supply it.
            var display = panel.GetComponentInChildren<UIBonfireProgressContainerDisplay>(true);
            var slots = new UIBonfireProgressSlot[4];
            for (var i = 0; i < slots.Length; i++)
            {
                slots[i] = Child<UIBonfireProgressSlot>(display.transform, "Slot" + i);
                var states = new GameObject[4];
                for (var s = 0; s < states.Length; s++)
                {
                    states[s] = Child<Transform>(slots[i].transform, "State" + s).gameObject;
                }
                // Each slot gets its four objects in order State0 to State3; Fill left the array
                // null, since it skips arrays.
                Set(slots[i], "_states", states);
            }
            Set(display, "_slots", slots);
            // Storages in the order Input, then Output.
            Set(panel, "_storages", new[] { Child<UIContainerDisplay>(panel.transform, "Input"), Child<UIContainerDisplay>(panel.transform, "Output") });
            var recipe = panel.GetComponentInChildren<UIRecipieCell>(true);
            recipe.gameObject.AddComponent<UISimpleButton>();
            var grid = recipe.GetComponentInChildren<GridLayoutGroup>(true).transform;
            for (var i = 0; i < 3; i++)
            {
                // Three blank images named Resource0 to Resource2 under the recipe's grid.
                Child<Image>(grid, "Resource" + i);
            }
            // Hidden only after all its children are built.
            panel.gameObject.SetActive(false);
            var storage = Child<UIStatusStoragePanel>(hud, "StatusStoragePanel");
            storage.GetComponentInChildren<UIUpgradableResultSlot>(true).gameObject.AddComponent<ItemObjectFindDescription>();
            storage.gameObject.SetActive(false);
        }

        /// <summary>
        /// A new child object with the component, its serialized references filled with blank ones.
        /// </summary>
        public static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // A new GameObject already has a Transform, so for T as Transform, as StationPanels
            // asks, GetComponent returns it; AddComponent runs only when T is absent. A null
            // parent leaves the object at the scene root.
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            Fill(component);
            return component;
        }

        public static void Set(object target, string field, object value)
        {
            // Looks the field up on the runtime type only: private fields declared on a base class
            // are not found, and a missing name makes GetField return null and SetValue throw.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// Gives each empty serialized reference of the component a blank child object holding what
        /// the field names (an image, a text, a prefab...), as the scene's art would; prefabs stay
        /// inactive.
        /// </summary>
        public static void Fill(Component component, int depth = 0)
        {
            // Walks from the runtime type up through its bases, stopping before MonoBehaviour, or
            // at null for engine components such as Camera; DeclaredOnly makes each level list
            // only its own fields, so each private field is seen once.
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    // Only public or [SerializeField] fields still null are filled, so values
                    // written earlier by Set survive. The depth check bounds recursion: Child
                    // fills at depth 0, blanks at 1 and 2, and a component filled at depth 3 keeps
                    // its fields null.
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null && depth < 3)
                    {
                        var value = Blank(field, component.transform, depth);
                        // Blank returns null for types it cannot make, such as arrays, lists and
                        // strings, which then stay null.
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
                // A one-second mono clip named after the field without leading underscores, e.g.
                // _splash gives splash.
                return AudioClip.Create(field.Name.TrimStart('_'), 44100, 1, 44100, false);
            }
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            var go = new GameObject(field.Name.TrimStart('_'));
            go.transform.SetParent(parent, false);
            // Any field whose name contains prefab, in any case (e.g. _itemPrefab), gets an
            // inactive object, so its components stay asleep.
            if (field.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                go.SetActive(false);
            }
            if (type == typeof(GameObject))
            {
                return go;
            }
            // For a Transform field GetComponent returns the existing one; the component is then
            // filled one level deeper.
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            Fill(component, depth + 1);
            return component;
        }
    }
}
