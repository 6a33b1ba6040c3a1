using Acme.Cloud.DataService.Interfaces;
using Quests.Signals;
using Survival.Signals;
using Tutorial;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Runs the tutorial quests in order: a start fires TutorialQuestStart, the step a quest waits
    /// for (TutorialStepDone) finishes it and fires QuestSignals.Done, and the next one starts.
    /// Finishing EndTutorialQuestName marks the tutorial done; that flag is saved and outlives a
    /// new game.
    /// </summary>
    public class TutorialManager
    {
        public const string SAVE_KEY = "tutorial";

        private readonly IDataService _dataService;
        private readonly QuestManager _quests;
        private readonly QuestModels _models;
        private readonly TutorialQuestStart _questStart;
        private readonly QuestSignals _questSignals;
        private TutorialJson _json;

        public TutorialManager(IDataService dataService, QuestManager quests, QuestModels models,
            TutorialStepDone stepDone, TutorialQuestStart questStart, QuestSignals questSignals)
        {
            _dataService = dataService;
            _quests = quests;
            _models = models;
            _questStart = questStart;
            _questSignals = questSignals;
            stepDone.Listen(OnStepDone);
        }

        public string EndTutorialQuestName
        {
            get { return _models.EndTutorialQuest; }
        }

        public TutorialJson GetJson()
        {
            if (_json == null)
            {
                Read();
            }

            return _json;
        }

        public bool TutorDone()
        {
            return GetJson().IsTutorialDone;
        }

        /// <summary>
        /// The running tutorial quest; empty when the tutorial is done or no quest runs.
        /// </summary>
        public string CurrentTutorialName()
        {
            var quest = _quests.Current;
            return TutorDone() || quest == null ? string.Empty : quest.Name;
        }

        /// <summary>
        /// Reads the saved state and starts the current quest (none once the tutorial is done).
        /// </summary>
        public void Load()
        {
            Read();
            if (_json.IsTutorialDone)
            {
                _quests.SkipPast(EndTutorialQuestName);
            }

            var quest = _quests.Current;
            if (quest != null)
            {
                Debug.Log("[TutorialManager] start quest " + quest.Name);
                _questStart.Fire(quest.Name);
            }
        }

        private void Read()
        {
            _json = _dataService.GetObject<TutorialJson>(SAVE_KEY) ?? new TutorialJson();
        }

        private void OnStepDone(string step)
        {
            var quest = _quests.Current;
            if (quest == null || quest.Step != step)
            {
                return;
            }

            _quests.Next();
            if (quest.Name == EndTutorialQuestName)
            {
                GetJson().IsTutorialDone = true;
                _dataService.SetObject(SAVE_KEY, _json);
                _dataService.Save();
            }

            Debug.Log("[TutorialManager] quest done " + quest.Name);
            _questSignals.Done.Fire(quest.Name);

            var next = _quests.Current;
            if (next != null)
            {
                _questStart.Fire(next.Name);
                // The end quest waits for nothing but its start: it finishes once that has run.
                if (next.Name == EndTutorialQuestName)
                {
                    OnStepDone(next.Step);
                }
            }
        }

        /// <summary>
        /// Only the first launch's tutorial view reports the steps of the FirstLaunch quests, so
        /// a later launch finishes them at once, once the game has loaded.
        /// </summary>
        public void PassFirstLaunchQuests()
        {
            while (!UITutorialView.IsStart && _quests.Current != null && _quests.Current.FirstLaunch)
            {
                OnStepDone(_quests.Current.Step);
            }
        }
    }
}
