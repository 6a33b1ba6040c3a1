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
        private const int LIMIT = 2; // processes that may run at the same time

        private readonly IDataService _dataService;
        private readonly WindowsController _windows;
        private readonly List<long> _ends;

        public ProcessesManager(IDataService dataService, WindowsController windows)
        {
            _dataService = dataService;
            _windows = windows;
            _ends = _dataService.GetObject<List<long>>(KEY) ?? new List<long>();
        }

        private static long Now
        {
            get { return DateTime.Now.Ticks / TimeSpan.TicksPerSecond; }
        }

        public bool IsLimit()
        {
            _ends.RemoveAll(end => end <= Now);
            return _ends.Count >= LIMIT;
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
        /// Removes a process that ends in the given seconds (within two seconds of rounding).
        /// </summary>
        public void RemoveProcessByTime(long seconds)
        {
            var index = _ends.FindIndex(end => Math.Abs(end - (Now + seconds)) <= 2);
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
            _dataService.SetObject(KEY, _ends);
        }
    }
}
