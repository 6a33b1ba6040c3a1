using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using LocalPushNotification.StationPush;
using Markers.Models;
using Markers.Signals;
using Manufactures;
using Statistics.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// Keeps the built stations by uid and runs their production: each tick the whole seconds
    /// passed go to every station whose manufacture has a recipe (a station with fuel only for the
    /// seconds its Heat grants). Opening a station makes it Current and opens its screen.
    /// </summary>
    public class StationManager : ITickable
    {
        private static readonly string[] StatusStorages = { "FoodStorage", "WaterStorage", "Canopy" };
        private const string PREFIX = "Station.";

        private readonly Dictionary<string, StationInstance> _stations = new Dictionary<string, StationInstance>();
        private readonly OpenStation _openStation;
        private readonly ListenMarker _listenMarker;
        private readonly ScreenStateChange _screenState;
        private readonly WindowsController _windows;
        private readonly AnalyticsManager _analytics;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly IDataService _dataService;
        private readonly Items _items;
        private readonly PlayerStatus _playerStatus;
        private float _elapsed;

        public StationManager(OpenStation openStation, ScreenStateChange screenState, WindowsController windows,
                              AnalyticsManager analytics, StatisticsAdd statisticsAdd, ListenMarker listenMarker,
                              IDataService dataService, Items items, PlayerStatus playerStatus)
        {
            _dataService = dataService;
            _items = items;
            _playerStatus = playerStatus;
            _listenMarker = listenMarker;
            _openStation = openStation;
            _screenState = screenState;
            _windows = windows;
            _analytics = analytics;
            _statisticsAdd = statisticsAdd;
            _openStation.Listen(Open);
        }

        public StationInstance Current { get; private set; }

        public void Add(string uid, StationInstance instance)
        {
            _stations[uid] = instance;
        }

        /// <summary>
        /// Builds the stations of the data: their entries (Level, ProcessCount, Recipie, then Cell,
        /// Timestamp and Duration a slot) and storages' cells as saved, else new; a status storage
        /// raises its status by its level (the Canopy heals 10 + 5 x level a minute); a manufacture
        /// holding the chosen recipe when they have slots, an object on the Station layer that
        /// opens them, and for those with slots a bubble marker with their timers that opens them
        /// on a click.
        /// </summary>
        public void Load(StationModels models)
        {
            foreach (var model in models.List)
            {
                var name = model.Name;
                var instance = new StationInstance
                {
                    Name = name,
                    Recipes = model.Recipes,
                    Upgrades = model.Upgrades,
                    StorageOutput = new Storage(new Storage.Settings { Size = model.Slots })
                };
                instance.Data.Add(new LongEntry("Level"));
                instance.Data.Add(new LongEntry("ProcessCount"));
                instance.Data.Add(new LongEntry("Recipie", -1));
                for (var i = 0; i < model.Slots; i++)
                {
                    instance.Data.Add(new LongEntry("Cell" + i));
                    instance.Data.Add(new LongEntry("Timestamp" + i));
                    instance.Data.Add(new LongEntry("Duration" + i));
                }
                var saved = _dataService.GetObject<Dictionary<string, long>>(PREFIX + model.Uid) ?? new Dictionary<string, long>();
                foreach (var entry in instance.Data)
                {
                    entry.Value = saved.GetValueOrDefault(entry.Key, entry.Value);
                }
                var cells = Cells(instance);
                var entries = _dataService.GetObject<List<ItemEntry>>(PREFIX + model.Uid + ".Cells") ?? new List<ItemEntry>();
                for (var i = 0; i < entries.Count; i++)
                {
                    cells[i].Put(_items.Get(entries[i].Uid), entries[i].Count);
                }
                var level = (int)instance.Data[0].Value;
                switch (name)
                {
                    case "FoodStorage":
                        _playerStatus.Hunger.Maximum += 5 * level;
                        break;
                    case "WaterStorage":
                        _playerStatus.Thirst.Maximum += 5 * level;
                        break;
                    case "Canopy":
                        _playerStatus.Health.Regenerate = 10 + 5 * level;
                        _playerStatus.Health.TimerAdv = _playerStatus.Health.Period;
                        break;
                }
                if (model.Slots > 0)
                {
                    instance.Manufacture = new Manufacture(name, _analytics, (uid, count) => _statisticsAdd.Fire(name + ".Craft." + uid, count))
                    {
                        Input = instance.StorageInput.Cells,
                        Output = instance.StorageOutput.Cells,
                        Progress = new LongEntry("Progress")
                    };
                }
                Add(model.Uid, instance);

                var station = new GameObject(name) { layer = LayerMask.NameToLayer("Station") };
                station.transform.position = model.Position;
                station.AddComponent<BoxCollider>();
                var component = station.AddComponent<UIStationComponent>();
                component.Uid = model.Uid;
                if (model.Slots > 0)
                {
                    _listenMarker.Fire(new StationMarker(model.Uid, model.Uid, model.Position + Vector3.up, 30, true, false, false,
                        () => _openStation.Fire(component), instance) { MarkerType = Marker.Type.Bubble });
                }
            }
        }

        /// <summary>
        /// Stores each station's entries by key under "Station." + uid and its storages' cells
        /// under "Station." + uid + ".Cells"; the save game writes them out.
        /// </summary>
        public void Save()
        {
            foreach (var pair in _stations)
            {
                _dataService.SetObject(PREFIX + pair.Key, pair.Value.Data.ToDictionary(d => d.Key, d => d.Value));
                _dataService.SetObject(PREFIX + pair.Key + ".Cells", Cells(pair.Value)
                    .Select(c => c.IsEmpty() ? new ItemEntry() : new ItemEntry { Uid = c.Thing.Uid.Uid, Count = c.Quantity }).ToList());
            }
        }

        private static Containers.Models.Cell[] Cells(StationInstance station)
        {
            return station.StorageInput.Cells.Concat(station.StorageOutput.Cells).ToArray();
        }

        public StationInstance Find(string uid)
        {
            StationInstance instance;
            return uid != null && _stations.TryGetValue(uid, out instance) ? instance : null;
        }

        /// <summary>
        /// The built status storage of this kind (FoodStorage, WaterStorage, Canopy), or null.
        /// </summary>
        public StationInstance FindStatusStorage(string name)
        {
            return _stations.Values.FirstOrDefault(s => s.Name == name);
        }

        public void Open(UIStationComponent component)
        {
            var instance = Find(component.Uid);
            if (instance == null)
            {
                Debug.LogError("[StationManager] no station with uid " + component.Uid);
                return;
            }

            Current = instance;
            _screenState.Fire(ScreenState.Station);
            if (StatusStorages.Contains(instance.Name))
            {
                _windows.Window<StatusStorageManager>().Fire();
            }
            else
            {
                _windows.Window<StationUpgradableManager>().Fire();
            }
        }

        public void Tick()
        {
            _elapsed += Time.deltaTime;
            var delta = (int)_elapsed;
            if (delta < 1)
            {
                return;
            }

            _elapsed -= delta;
            foreach (var station in _stations.Values)
            {
                var manufacture = station.Manufacture;
                if (manufacture == null || manufacture.Recipe == null)
                {
                    continue;
                }

                var time = station.Heat == null ? delta : station.Heat.Consume(delta);
                if (time > 0)
                {
                    manufacture.Execute(time);
                }
            }
        }

        /// <summary>
        /// Each station with work in progress and the seconds until its next result: the slot
        /// that ends first on a slot station, else the running recipe's time left.
        /// </summary>
        public IEnumerable<StationPushListener.StationWithTime> GetStationTimes()
        {
            var result = new List<StationPushListener.StationWithTime>();
            foreach (var station in _stations.Values)
            {
                var time = SlotsTimeLeft(station);
                var manufacture = station.Manufacture;
                if (time <= 0 && manufacture != null && manufacture.Recipe != null && manufacture.RecipeIsActual())
                {
                    time = manufacture.Estimaged;
                }

                if (time > 0)
                {
                    result.Add(new StationPushListener.StationWithTime(station.Name, time));
                }
            }

            return result;
        }

        /// <summary>
        /// Seconds left on the cooking slot (condition 2) that ends first, 0 when none cooks.
        /// Slots are the station data entries Cell, Timestamp and Duration (ticks), in order.
        /// </summary>
        private static long SlotsTimeLeft(StationInstance station)
        {
            var cells = station.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            var timestamps = station.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            var durations = station.Data.Where(d => d.Key.Contains("Duration")).ToArray();
            long best = 0;
            for (var i = 0; i < cells.Length; i++)
            {
                if (cells[i].Value != 2)
                {
                    continue;
                }

                var left = (durations[i].Value - (DateTime.Now.Ticks - timestamps[i].Value)) / TimeSpan.TicksPerSecond;
                if (left > 0 && (best == 0 || left < best))
                {
                    best = left;
                }
            }

            return best;
        }
    }
}
