/*
 * Runs a first-launch tutorial as an ordered sequence of UI elements shown one at a time. Awake
 * checks launch statistics to decide whether it runs, and Start subscribes to step-done signals
 * and shows the first element. Each signal whose uid matches the current element hides it, logs
 * analytics and advances the index. Past the last element, the static flag is cleared, the
 * listener removed and the background hidden.
 */
using System.Collections;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Localization.Controllers;
using DG.Tweening;
using Survival.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Statistics;
using Debug = Acme.Debug;
using Acme.Helpers;

namespace Tutorial
{
    public class UITutorialView : MonoBehaviour
    {
        [SerializeField] UITutorialElement[] _tutorial = null;
        [SerializeField] Image              _background = null;

        [Inject] StatisticsManager _statistics = null;
        [Inject] TutorialStepDone  _stepDone = null;
        [Inject] AnalyticsManager  _analytics = null;
        [Inject] TextMessageSignals _textMessage = null;
        [Inject] LocalizationManager _localization = null;
        
        UITutorialElement _currentElement = null;
        int               _currentIndex = 0;
        
        bool _listen  = false;

        public static bool IsStart { get; private set; }

        void Awake()
        {
            // The tutorial runs only when neither the per-player nor the global launch statistic
            // shows an earlier launch.
            if(_statistics.Get("player.gameLaunch") > 0 || _statistics.GetGlobalEntry("player.gameLaunch") != null) 
            {
                IsStart = false;
            }
            else
            {
                IsStart = true;
                StartCoroutine(TestStart());
            }
        }

        IEnumerator TestStart()
        {
            // Realtime wait, so a zero time scale does not delay it; if the current element's Uid
            // is "Look", the signal fired below completes it.
            yield return new WaitForSecondsRealtime(0.5f);

            _stepDone.Fire("Look");
        }

        void Start()
        {
            transform.SetAsLastSibling();
            if (IsStart)
            {
                Listen();
                StartTutorial();
            }
        }

        public void Listen()
        {
            // Prevents a second subscription, which would advance two steps per signal, and
            // refuses once the tutorial has moved past index 0.
            if(_listen == true || IsStart == false || _currentIndex != 0) return;

            _stepDone.Listen(Next);
            _listen = true;
        }

        public void StartTutorial()
        {
            _background.Activate();
            StartTutorial(_currentIndex);
        }

        private void Next(string uid)
        {
            // Signals for other uids are ignored, so steps cannot finish out of order.
            if(_currentElement.Uid == uid)
            {
                _currentElement.Deactivate();

                var data = new Dictionary<string, object>{{ "name", _currentElement.Uid }};
                
                _analytics.Event("tutorial.event.done", data);
                
                // Must be cleared first, because StartTutorial(int) returns early while an element
                // is current.
                _currentElement = null;

                _textMessage.Hide.Fire();

                StartTutorial(++_currentIndex);
            }
        }

        private void StartTutorial(int index)
        {
            if(index < _tutorial.Length)
            {
                if(_currentElement != null) return;
                
                _currentElement = _tutorial[index];
                _currentElement.Activate();

                _textMessage.Show.Fire("Tutorial." + _currentElement.Uid);

                var data = new Dictionary<string, object>{{ "name", _currentElement.Uid }};
                
                _analytics.Event("tutorial.event.start", data);
            }
            else
            {
                // With three elements, reaching index 3 lands here.
                IsStart = false;

                _stepDone.Unlisten(Next);
                _background.Deactivate();

            }
        }
    }
}
