/*
 * Builds the game scene's dependency graph and starts the game once the scene runs.
 * InstallBindings binds every concrete signal type found in the assembly, the signal groups, the
 * data read as JSON from the data folder, the components already placed in the scene, and the
 * game's services as singles. While loading, BindData points each ingredient of the start kit and
 * of the station recipes and upgrades at its entry in the loaded Items. Zenject calls Initialize
 * through the IInitializable binding; it loads the stations, then the save, then creates the
 * remaining services and opens the HUD.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Acme.Utils;
using Advertising;
using Construct;
using Containers.Controllers;
using DamageSystem;
using DamageSystem.HelthBar;
using DefaultNamespace;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Islands;
using DefaultNamespace.Survival.Islands.Data;
using DefaultNamespace.Survival.Islands.View;
using Dublons;
using Dublons.Signals;
using InteractableTutorial;
using LoadLevelManager;
using Markers;
using Observer;
using Other;
using Other.Controllers;
using Push.Local;
using Quests;
using Quests.Signals;
using Setting.Models;
using Statistics;
using Survival.Activities;
using Survival.Controllers;
using Survival.Drawers;
using Survival.Helpers;
using Survival.MapEvents;
using Survival.Models;
using Survival.ScriptableObjects;
using Survival.Signals;
using Survival.Views;
using Survival.Views.Panels;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Weapon.Models;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
    /// <summary>
    /// The Game scene's installer: binds the game's classes, signals, scene views and data (read
    /// from the data folder), loads the game once the scene runs, and raises OnQuit when the
    /// application quits.
    /// </summary>
    public class SurvivalInstaller : MonoInstaller, IInitializable
    {
        /// <summary>
        /// Static, so any class can subscribe without a reference to the installer.
        /// </summary>
        public static event Action OnQuit;

        /// <summary>
        /// Load joins this folder with each data name; for example, Items is read from
        /// Data/Items.json under the application's base directory.
        /// </summary>
        [SerializeField] private string _dataFolder = Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Fields are read as well as properties because the data classes use public fields, and
        /// enums may be written by name, for example an island type as "Rock".
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public override void InstallBindings()
        {
            // Zenject calls Initialize through this binding.
            Container.Bind<IInitializable>().FromInstance(this);
            // Each concrete signal type becomes one shared instance, so a signal fired in one
            // class reaches listeners injected in another; abstract and open generic types are
            // skipped because they cannot be created.
            foreach (var type in typeof(SurvivalInstaller).Assembly.GetTypes())
            {
                if (typeof(SignalBase).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericTypeDefinition)
                {
                    Container.Bind(type).AsSingle();
                }
            }
            // DublonSignals holds its signals as fields and is not a signal itself, so the scan
            // above does not find it and it is bound by hand.
            Container.Bind<DublonSignals>().AsSingle();
            Container.Bind<QuestSignals>().AsSingle();
            Container.Bind<StatusSignals>().AsSingle();
            Container.Bind<TextMessageSignals>().AsSingle();

            // BindData reads every file now, so a missing data file throws while the bindings are
            // being installed.
            BindData();
            BindScene();

            Container.Bind<IDataService>().To<LocalDataService>().AsSingle();
            Container.Bind<ILocalPush>().To<LocalPushAndroidProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<StationManager>().AsSingle();
            // GameTimer reads its saved timers in its constructor; binding its interfaces also
            // registers it as an ITickable, so Zenject calls Tick every frame.
            Container.BindInterfacesAndSelfTo<GameTimer>().AsSingle();
            Container.BindInterfacesAndSelfTo<WorldTimeManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<FloatingItemsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<HookDrawer>().AsSingle();
            // NonLazy creates these at install time even if nothing asks for them; every other
            // binding is created on first use.
            Container.BindInterfacesAndSelfTo<SaveGameManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DublonsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<MarkerInstaller>().AsSingle();
            Container.BindInterfacesAndSelfTo<HudMarkerManager>().AsSingle().NonLazy();
            foreach (var type in new[]
            {
                typeof(PlayerManager), typeof(MovementController), typeof(ProcessesManager), typeof(PickablesManager),
                typeof(ContainersFactory), typeof(StackContainer), typeof(Builder), typeof(StatisticsManager),
                typeof(QuestManager), typeof(TutorialManager), typeof(InteractableTutorialManager), typeof(LevelManager),
                typeof(EnemyFabric), typeof(HealthBarManager), typeof(DamageManager), typeof(MapEventsManager),
                typeof(LocalPushController), typeof(AnalyticsManager), typeof(GameSettings), typeof(UnityHelper),
                typeof(Caster), typeof(UiPointer), typeof(AdvertiseManager), typeof(AdvertiseSplash), typeof(Loading),
                typeof(ObserverManager), typeof(IslandsGenerator), typeof(IslandsFabric), typeof(IslandSwimSaver),
                typeof(DropContainerManager), typeof(StatusManager), typeof(StationUpgradableManager),
                typeof(StatusStorageManager), typeof(DropContainerManager.Transitions), typeof(DublonsManager.Transitions),
                typeof(AdvertiseShow.Transitions), typeof(StationUpgradableManager.Transitions),
                typeof(StatusStorageManager.Transitions), typeof(Hook), typeof(Spear), typeof(Pickup),
                typeof(PickupContainer), typeof(Station), typeof(Survival.Activities.Swimming), typeof(Nothing),
                typeof(BackpackManager), typeof(AlertPopupManager), typeof(AlertAttentionPopupManager),
                typeof(BuildStatusStoragePopupManager), typeof(GoToStatusStoragePopupManager), typeof(YesNoPopupManager),
                typeof(NotEnoughSpacePopupManager), typeof(UpgradeForDublonsManager), typeof(CraftUpgradableManager),
                typeof(DublonChestOpenManager), typeof(BackToRaftPopupManager)
            })
            {
                // Each listed type is one shared instance bound only to its own type, not to its
                // interfaces.
                Container.Bind(type).AsSingle();
            }
            // These layer names must match the ones given to the objects:
            // IslandsEnvironmentObjects puts drop containers on "DropContainer", and IslandManager
            // puts trash on "Item".
            Container.BindInstance(new Pickup.Settings { RayCastLayer = LayerMask.GetMask("Item") });
            Container.BindInstance(new PickupContainer.Settings { RayCastLayer = LayerMask.GetMask("DropContainer") });
            Container.BindInstance(new Station.Settings { RayCastLayer = LayerMask.GetMask("Station") });
        }

        /// <summary>
        /// The scene's own objects: the player and its hands, the boat, the HUD and the panels.
        /// </summary>
        private void BindScene()
        {
            // The components are looked up in the loaded scene, so each must be present there when
            // it is first injected.
            Container.Bind<Movement>().FromComponentInHierarchy();
            Container.Bind<Arms>().FromComponentInHierarchy();
            Container.Bind<AudioPlayer>().FromComponentInHierarchy();
            Container.Bind<Boat>().FromComponentInHierarchy();
            Container.Bind<Opening>().FromComponentInHierarchy();
            Container.Bind<UIHudBeltPanel>().FromComponentInHierarchy();
            Container.Bind<UIHudStatusBar>().FromComponentInHierarchy();
            Container.Bind<UIHudControlsPanel>().FromComponentInHierarchy();
            Container.Bind<UIHudMarkerView>().FromComponentInHierarchy();
            Container.Bind<UIStationUpgradablePanel>().FromComponentInHierarchy();
            Container.Bind<UIStatusStoragePanel>().FromComponentInHierarchy();
            Container.Bind<UIBackpackPanel>().FromComponentInHierarchy();
            Container.Bind<UIPopupPanel>().FromComponentInHierarchy();
            var audioMixer = new AudioMixer();
            audioMixer.Expose("Volume", 0);
            Container.BindInstance(audioMixer);
        }

        /// <summary>
        /// The data Unity keeps in assets, one file each in the data folder.
        /// </summary>
        private void BindData()
        {
            // Items is loaded first because the start kit and the station data link their
            // ingredients to it.
            var items = Load<Items>();
            Container.BindInstance(items);
            var startKit = Load<StartIngridients>();
            Link(items, startKit.Backpack);
            Link(items, startKit.Belt);
            Container.BindInstance(startKit);
            Container.BindInstance(Load<Constructions>());
            Container.BindInstance(Load<PlayerLevels>());
            Container.BindInstance(Load<WeaponModels>());
            Container.BindInstance(Load<EnemyModels>());
            Container.BindInstance(Load<DropContainers>());
            Container.BindInstance(Load<IslandsEnvironmentObjects>());
            Container.BindInstance(Load<EnemyOnIslands>());
            Container.BindInstance(Load<QuestModels>());
            Container.BindInstance(Load<ArmsData>());
            // The file name is given explicitly because the default would be the nested type's own
            // name, which would read Settings.json.
            Container.BindInstance(Load<FloatingItemsManager.Settings>("FloatingItems"));
            var stations = Load<StationModels>();
            foreach (var station in stations.List)
            {
                // After this loop, the recipes and upgrades refer to the same item objects that
                // are bound as Items.
                station.Recipes.ForEach(r => { Link(items, r.Consume); Link(items, r.Result); });
                Array.ForEach(station.Upgrades, u => Link(items, u.Ingredients));
            }
            Container.BindInstance(stations);
            // The loaded object is bound to its interfaces as well, so every interface resolves to
            // this one instance.
            Container.BindInterfacesAndSelfTo<PlayerStatus>().FromInstance(Load<PlayerStatus>());
            var localization = new LocalizationManager();
            // Localization.json is a flat key-to-text map, copied into the manager's table.
            foreach (var pair in Load<Dictionary<string, string>>("Localization"))
            {
                localization.Translations[pair.Key] = pair.Value;
            }
            Container.BindInstance(localization);
        }

        private T Load<T>(string name = null)
        {
            // The default name is the type's short name, without its namespace or outer class:
            // Load<EnemyModels>() reads EnemyModels.json from the data folder.
            var path = Path.Combine(_dataFolder, (name ?? typeof(T).Name) + ".json");
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), JsonOptions);
        }

        private static void Link(Items items, IEnumerable<Ingredient> ingredients)
        {
            foreach (var ingredient in ingredients)
            {
                // Sets the ingredient's Item to the loaded item whose uid matches its Thing.
                ingredient.Item = items.Get(ingredient.Thing.Uid);
            }
        }

        /// <summary>
        /// Bound first, so the game is loaded before the other initializables take its player; the
        /// stations before the player, whose statuses load within the maxima their storages raise.
        /// </summary>
        public void Initialize()
        {
            Container.Resolve<StationManager>().Load(Container.Resolve<StationModels>());
            Container.Resolve<SaveGameManager>().Load();
            // The result is discarded; the call is there only to create the generator at this
            // point, after the save has loaded.
            Container.Resolve<IslandsGenerator>();
            Container.Resolve<TutorialManager>().PassFirstLaunchQuests();
            Container.Resolve<StatusManager>().Listen();
            // Resolved for the same reason: to create the damage manager now.
            Container.Resolve<DamageManager>();
            // The HUD opens last, once the state it shows has been loaded.
            Container.Resolve<WindowsController>().Open<IHud>();
        }

        private void OnApplicationPause(bool paused)
        {
            // Passes Unity's pause callback on as the Pause signal; IslandManager, for one, saves
            // the distance left on a trip when it receives it.
            Container.Resolve<Acme.Gui.Signals.Pause>().Fire(paused);
        }

        /// <summary>
        /// The application ends here, so the handlers are let go once they have run.
        /// </summary>
        private void OnApplicationQuit()
        {
            // The null check skips the call when no handler has subscribed.
            if (OnQuit != null)
            {
                OnQuit();
                OnQuit = null;
            }
        }
    }
}
