using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Counts timers down and fires EndGameTimer with the id of each that ends. Timers made with
    /// Start run on the wall clock and are saved, so they keep counting across restarts; those
    /// made with StartWithoutSave run on game time and last only this run. Ids start at 1, so 0
    /// can stand for "no timer".
    /// </summary>
    public class GameTimer : ITickable
    {
        public const string SAVE_KEY = "game.timers";

        [Serializable]
        public class Entry
        {
            public int Id;
            public long EndTicks; // DateTime.UtcNow ticks
        }

        [Serializable]
        public class TimersJson
        {
            public int LastId;
            public List<Entry> Timers = new List<Entry>();
        }

        private readonly IDataService _dataService;
        private readonly EndGameTimer _endGameTimer;
        private readonly TimersJson _saved;
        private readonly Dictionary<int, float> _unsaved = new Dictionary<int, float>(); // id -> end Time.time

        public GameTimer(IDataService dataService, EndGameTimer endGameTimer)
        {
            _dataService = dataService;
            _endGameTimer = endGameTimer;
            _saved = _dataService.GetObject<TimersJson>(SAVE_KEY) ?? new TimersJson();
        }

        public int Start(int seconds)
        {
            var entry = new Entry {Id = ++_saved.LastId, EndTicks = DateTime.UtcNow.Ticks + seconds * TimeSpan.TicksPerSecond};
            _saved.Timers.Add(entry);
            Save();
            return entry.Id;
        }

        public int StartWithoutSave(float seconds)
        {
            int id = ++_saved.LastId;
            _unsaved[id] = Time.time + seconds;
            return id;
        }

        public void Tick()
        {
            // The ended timers are removed before any is fired, so a listener may start new ones.
            long now = DateTime.UtcNow.Ticks;
            var ended = _saved.Timers.Where(e => e.EndTicks <= now).Select(e => e.Id)
                .Concat(_unsaved.Where(p => p.Value <= Time.time).Select(p => p.Key)).ToList();
            if (_saved.Timers.RemoveAll(e => e.EndTicks <= now) > 0)
            {
                Save();
            }

            foreach (int id in ended)
            {
                _unsaved.Remove(id);
            }

            foreach (int id in ended)
            {
                _endGameTimer.Fire(id);
            }
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_KEY, _saved);
            _dataService.Save();
        }
    }
}
