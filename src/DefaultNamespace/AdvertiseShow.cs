/*
 * Acts as the game's ad entry point. ShowVideo reports success straight away through OnComplete,
 * which logs an impression event with the requested place or opens an alert popup for failure
 * results, then hands the result to the caller's callback. The Action overload wraps its callback
 * so that it runs only on success. An ad opt-out flag is kept in the data service under one key:
 * DisableAdvertise writes and saves it, and Initialize reads it back. Pause and ad-switch signals
 * only record their latest value, and the volume helpers read and write one exposed mixer
 * parameter.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Advertising;
using Advertising.Enums;
using MobileToolkit.Runtime.CodeBase.Advertisment.Enums;
using Other;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace DefaultNamespace
{
    public class AdvertiseShow : IInitializable
    {
        /// <summary>
        /// Builds the alert-opening signal once from the windows controller; OnComplete fires it
        /// with a message key for NoInternet and NoAdvertise results.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;

            public Transitions(WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
            }
        }

        private readonly AdvertiseSplash _splash;
        private readonly AdvertiseManager _advertise;
        private readonly AnalyticsManager _analyticsManager;
        private readonly Transitions _transitions;
        private readonly TestAdvSwitch _advSwitch;
        private readonly IDataService _dataService;
        private readonly Pause _pause;
        private readonly AudioMixer _audioMixer;
        private readonly Loading _loading;

        /// <summary>
        /// Callbacks and place from the latest ShowVideo call; each call overwrites them, so only
        /// the most recent caller is notified.
        /// </summary>
        private Action<Result> _videoShowResult;
        private Action _videoShow;
        private string _placeShowVideo;

        private bool _isAdvEnable;

        private const string ADV_SAVE_KEY = "advertise.disable";
        private bool _advDisabled;

        /// <summary>
        /// Starts as true until the pause signal reports a value; OnPause overwrites it on every
        /// signal.
        /// </summary>
        private bool _currentPause = true;
        private float _previousVolume;
        private bool _needRemovePause;

        public AdvertiseShow(AdvertiseSplash splash, AdvertiseManager advertise, AnalyticsManager analyticsManager,
            Transitions transition, TestAdvSwitch advSwitch, IDataService dataService, Pause pause,
            AudioMixer audioMixer, Loading loading)
        {
            _splash = splash;
            _advertise = advertise;
            _analyticsManager = analyticsManager;
            _transitions = transition;
            _advSwitch = advSwitch;
            _dataService = dataService;
            _pause = pause;
            _audioMixer = audioMixer;
            _loading = loading;

            // Both handlers only store the value they receive.
            _advSwitch.Listen(AdvSwitch);
            _pause.Listen(OnPause);
        }

        public void ShowInterstitial(string place)
        {
        }

        public void ShowVideo(string place, Action<Result> onComplete)
        {
            // Stored before reporting, because OnComplete reads both fields.
            _videoShowResult = onComplete;
            _placeShowVideo = place;
            // No ad is requested; Success is reported at once, so the impression event and
            // onComplete both run synchronously inside this call.
            OnComplete(Result.Success);
        }

        public void ShowVideo(string place, Action onComplete)
        {
            _videoShow = onComplete;
            // Routed through OnShow so that the parameterless callback runs only when the result
            // is Success.
            ShowVideo(place, OnShow);
        }

        private void OnShow(Result result)
        {
            if (result != Result.Success)
                return;
            _videoShow?.Invoke();
        }

        private void OnComplete(Result result)
        {
            Debug.Log("video result =" + result);
            SetPauseForIOS(false);

            // Any other result is only logged before going to the callback.
            switch (result)
            {
                case Result.Success:
                    _analyticsManager.Event("ad.impression.vast", new Dictionary<string, object>
                    {
                        { "ad_place", _placeShowVideo }
                    });
                    break;
                case Result.NoInternet:
                    _transitions.Alert.Fire("NoInternet");
                    break;
                case Result.NoAdvertise:
                    Debug.Log("result=" + result);
                    _transitions.Alert.Fire("NoVideo");
                    break;
            }

            // The callback gets every result, after any alert has been fired.
            if (_videoShowResult != null)
                _videoShowResult(result);
        }

        public void ShowBanner(BannerPlace place)
        {
        }

        public void HideBanner()
        {
        }

        public bool IsVideoReady()
        {
            return false;
        }

        public bool NoInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public void Initialize()
        {
            LoadDisabledAdvetise();
        }

        public void DisableAdvertise()
        {
            _advDisabled = true;
            _dataService.SetBool(ADV_SAVE_KEY, _advDisabled);
            _dataService.Save();
        }

        private void LoadDisabledAdvetise()
        {
            // Reset first so that a missing key leaves ads enabled.
            _advDisabled = false;

            if (!_dataService.Has(ADV_SAVE_KEY))
                return;

            _advDisabled = _dataService.GetBool(ADV_SAVE_KEY);
        }

        private void OnPause(bool current)
        {
            _currentPause = current;
        }

        private void SetPauseForIOS(bool pause)
        {
        }

        public void SetVolume(float value)
        {
            // Writes the mixer's exposed parameter named Volume; GetVolume below reads the same
            // parameter.
            _audioMixer.SetFloat("Volume", value);
        }

        public float GetVolume()
        {
            // The bool that GetFloat returns is ignored; whatever it leaves in current is
            // returned.
            _audioMixer.GetFloat("Volume", out var current);
            return current;
        }


        private void AdvSwitch(bool isAdvEnable)
        {
            _isAdvEnable = isAdvEnable;
        }
    }
}
