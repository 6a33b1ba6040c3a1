using System;
using Acme.Cloud.DataService.Interfaces;

namespace Quests
{
    /// <summary>
    /// Keeps how far the quests have got (the index of the current one), saved in the data
    /// service. TutorialManager moves it on.
    /// </summary>
    public class QuestManager
    {
        public const string SAVE_KEY = "quests";

        [Serializable]
        public class QuestsJson
        {
            public int Current;
        }

        private readonly IDataService _dataService;
        private readonly QuestModels _models;
        private QuestsJson _json = new QuestsJson();

        public QuestManager(IDataService dataService, QuestModels models)
        {
            _dataService = dataService;
            _models = models;
        }

        /// <summary>
        /// The quest running now; null once all are done.
        /// </summary>
        public QuestModels.Quest Current
        {
            get { return _json.Current < _models.Quests.Count ? _models.Quests[_json.Current] : null; }
        }

        public void Load()
        {
            _json = _dataService.GetObject<QuestsJson>(SAVE_KEY) ?? new QuestsJson();
        }

        /// <summary>
        /// Starts the quests over from the first.
        /// </summary>
        public void Clear()
        {
            _json = new QuestsJson();
            Save();
        }

        public void Next()
        {
            _json.Current++;
            Save();
        }

        /// <summary>
        /// Moves past the named quest when it has not been passed yet.
        /// </summary>
        public void SkipPast(string name)
        {
            int index = _models.Quests.FindIndex(q => q.Name == name);
            if (index >= _json.Current)
            {
                _json.Current = index + 1;
                Save();
            }
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_KEY, _json);
            _dataService.Save();
        }
    }
}
