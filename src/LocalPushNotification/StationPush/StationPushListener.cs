/*
 * Schedules local push notifications for station timers whenever the app is paused or quits. Each
 * time, it first cancels the pushes it scheduled before. It then asks the station manager for
 * station times and sends one push for each station that has a localized push message. It keeps
 * the ids it used so the next pause can cancel them. The id counter starts at 101 and only grows,
 * so each push gets an id not used earlier while this component lives.
 */
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Push.Local;
using UnityEngine;
using Zenject;

namespace LocalPushNotification.StationPush
{
    public class StationPushListener : MonoBehaviour
    {
        [Inject] 
        private StationManager _stationManager;
        
        [Inject]
        private LocalPushController _pushController;

        [Inject]
        private LocalizationManager _localization;

        private int _id;
        private List<int> _sended;
        
        private void Awake()
        {
            _id = 101;
            _sended = new List<int>();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only the move into pause schedules pushes; resuming does nothing here.
            if(pauseStatus)
                OnPause();
        }

        private void OnApplicationQuit()
        {
            OnPause();
        }

        private void OnPause()
        {
            // Cancelling first keeps a second pause, or a pause followed by quit, from leaving two
            // pushes for the same station.
            CancelPreviousPush();
            CreatePushes();
        }

        private void CreatePushes()
        {
            Debug.Log("[Raft] CREATE LOCAL PUSH");
            foreach (var item in _stationManager.GetStationTimes())
            {
                
                Debug.Log("[Raft] name = " + item.StationName);
                Debug.Log("[Raft] time = " + item.Time);
                var message = _localization.Get($"StationPush.{item.StationName}", "1");
                // A station whose localized push text comes back as "No Translations" gets no push
                // and uses up no id.
                if (message != "No Translations")
                {
                   
                    _pushController.SendPush(
                        _id,
                        _localization.Get("Station.Manufacture", item.StationName),
                        message,
                        item.Time
                    );
                    _sended.Add(_id);
                    _id++;
                }
            }
        }

        private void CancelPreviousPush()
        {
            // If the list does not exist yet there is nothing to cancel, so the list is created
            // and the method returns.
            if (_sended == null)
            {
                _sended = new List<int>();
                return;
            }

            if (_sended.Count == 0)
            {
                return;
            }
            
            foreach (var id in _sended)
            {
                _pushController.CancelPush(id);
            }
            _sended.Clear();
        }
        
        /// <summary>
        /// Pairs a station name with a time value, the same two fields CreatePushes reads from each
        /// station time, where Time is passed as the push delay.
        /// </summary>
        public class StationWithTime
        {
            public string StationName;
            public long Time;

            public StationWithTime(string stationName, long time)
            {
                StationName = stationName;
                Time = time;
            }
        }
    }
}
