using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Survival.Windows;

namespace Survival.Controllers
{
    /// <summary>
    /// Limits how many station processes run at once. Each process is kept by the second it ends
    /// (stored under "Processes"); one past its end no longer counts.
    /// </summary>
    public class ProcessesManager
    {
        private const string KEY = "Processes";

        [Serializable]
        public class Saved
        {
            public List<long> Ends = new List<long>();
        }

        /// <summary>
        /// How many processes may run at the same time.
        /// </summary>
        public int Limit = 2;

        private readonly IDataService _dataService;
        private readonly WindowsController _windows;
        private readonly List<long> _ends;

        public ProcessesManager(IDataService dataService, WindowsController windows)
        {
            _dataService = dataService;
            _windows = windows;
            var saved = _dataService.Has(KEY) ? _dataService.GetObject<Saved>(KEY) : null;
            _ends = saved != null && saved.Ends != null ? saved.Ends : new List<long>();
        }

        private static long Now
        {
            get { return DateTime.Now.Ticks / 10000000; }
        }

        public int Count
        {
            get
            {
                _ends.RemoveAll(end => end <= Now);
                return _ends.Count;
            }
        }

        public bool IsLimit()
        {
            return Count >= Limit;
        }

        /// <summary>
        /// Tells the player that more processes are needed to start another one.
        /// </summary>
        public void ShowNeedMore()
        {
            _windows.Window<AlertPopupManager, string>().Fire("NeedMoreProcesses");
        }

        /// <summary>
        /// Starts a process that ends in the given seconds.
        /// </summary>
        public void StartProcess(long seconds)
        {
            _ends.Add(Now + seconds);
            Store();
        }

        /// <summary>
        /// Removes the process that ends in the given seconds (the nearest end, within two seconds
        /// of rounding).
        /// </summary>
        public void RemoveProcessByTime(long seconds)
        {
            var target = Now + seconds;
            var index = -1;
            for (var i = 0; i < _ends.Count; i++)
            {
                if (Math.Abs(_ends[i] - target) <= 2 && (index == -1 || Math.Abs(_ends[i] - target) < Math.Abs(_ends[index] - target)))
                {
                    index = i;
                }
            }

            if (index == -1)
            {
                return;
            }

            _ends.RemoveAt(index);
            Store();
        }

        public void RemoveAllProcesses()
        {
            _ends.Clear();
            Store();
        }

        private void Store()
        {
            _dataService.SetObject(KEY, new Saved { Ends = new List<long>(_ends) });
        }
    }
}
