using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using LocalPushNotification.StationPush;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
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

        private readonly Dictionary<string, StationInstance> _stations = new Dictionary<string, StationInstance>();
        private readonly OpenStation _openStation;
        private readonly ScreenStateChange _screenState;
        private readonly WindowsController _windows;
        private float _elapsed;

        public StationManager(OpenStation openStation, ScreenStateChange screenState, WindowsController windows)
        {
            _openStation = openStation;
            _screenState = screenState;
            _windows = windows;
            _openStation.Listen(Open);
        }

        public StationInstance Current { get; private set; }

        public IEnumerable<StationInstance> Stations
        {
            get { return _stations.Values; }
        }

        public void Add(string uid, StationInstance instance)
        {
            _stations[uid] = instance;
        }

        public void Remove(string uid)
        {
            _stations.Remove(uid);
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
            if (station.Data == null)
            {
                return 0;
            }

            var cells = station.Data.Where(d => d.Key.Contains("Cell")).ToArray();
            var timestamps = station.Data.Where(d => d.Key.Contains("Timestamp")).ToArray();
            var durations = station.Data.Where(d => d.Key.Contains("Duration")).ToArray();
            long best = 0;
            for (var i = 0; i < cells.Length && i < timestamps.Length && i < durations.Length; i++)
            {
                if (cells[i].Value != 2)
                {
                    continue;
                }

                var left = (durations[i].Value - (DateTime.Now.Ticks - timestamps[i].Value)) / 10000000;
                if (left > 0 && (best == 0 || left < best))
                {
                    best = left;
                }
            }

            return best;
        }
    }
}
