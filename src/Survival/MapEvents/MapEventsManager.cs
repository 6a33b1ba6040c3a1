using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;

namespace Survival.MapEvents
{
    /// <summary>
    /// Keeps the events active on the sea map (by uid, stored under "MapEvents"); a new game
    /// clears them.
    /// </summary>
    public class MapEventsManager
    {
        private const string KEY = "MapEvents";

        [Serializable]
        public class Saved
        {
            public List<string> Events = new List<string>();
        }

        private readonly IDataService _dataService;
        private readonly List<string> _events;

        public MapEventsManager(IDataService dataService)
        {
            _dataService = dataService;
            var saved = _dataService.Has(KEY) ? _dataService.GetObject<Saved>(KEY) : null;
            _events = saved != null && saved.Events != null ? saved.Events : new List<string>();
        }

        public IEnumerable<string> Events
        {
            get { return _events; }
        }

        public void Add(string uid)
        {
            if (_events.Contains(uid))
            {
                return;
            }

            _events.Add(uid);
            _dataService.SetObject(KEY, new Saved { Events = new List<string>(_events) });
        }

        public void Clear()
        {
            _events.Clear();
            _dataService.Delete(KEY);
        }
    }
}
