using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Survival.Signals;

namespace InteractableTutorial
{
    /// <summary>
    /// Remembers which tutorial steps the player has already done on the interface (each uid
    /// reported by TutorialStepDone), saved in the data service, so their hints are not shown
    /// again.
    /// </summary>
    public class InteractableTutorialManager
    {
        public const string SAVE_KEY = "interactable.tutorial";

        [Serializable]
        public class DoneJson
        {
            public List<string> Done = new List<string>();
        }

        private readonly IDataService _dataService;
        private DoneJson _json = new DoneJson();

        public InteractableTutorialManager(IDataService dataService, TutorialStepDone stepDone)
        {
            _dataService = dataService;
            stepDone.Listen(OnStepDone);
        }

        public void Load()
        {
            _json = _dataService.GetObject<DoneJson>(SAVE_KEY) ?? new DoneJson();
        }

        public void Clear()
        {
            _json = new DoneJson();
            _dataService.Delete(SAVE_KEY);
        }

        private void OnStepDone(string uid)
        {
            if (_json.Done.Contains(uid))
            {
                return;
            }

            _json.Done.Add(uid);
            _dataService.SetObject(SAVE_KEY, _json);
        }
    }
}
