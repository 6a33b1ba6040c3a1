/*
 * Checks that tutorial quests loaded from Data/QuestModels.json start and finish only in list
 * order as their steps are reported, and that a reload resumes from saved progress. Each call to
 * Load builds fresh signals, a QuestManager and a TutorialManager over a new LocalDataService, and
 * records every start and done event in firing order in the shared _events list. The test loads
 * three times against the same save folder. The last load follows a Clear of the quests and checks
 * that a finished tutorial starts nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Acme.Cloud.DataService;
using Quests;
using Quests.Signals;
using Survival.Signals;
using UnityEngine;
using Xunit;

namespace Game.Tests.Save
{
    public class QuestTests : SceneTest
    {
        /// <summary>
        /// Kept across Load calls, so events from every load pile up until the list is cleared.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        private TutorialStepDone _stepDone;
        private QuestManager _quests;

        private TutorialManager Load(QuestModels models)
        {
            var start = new TutorialQuestStart();
            var signals = new QuestSignals();
            start.Listen(name => _events.Add("start " + name));
            signals.Done.Listen(name => _events.Add("done " + name));
            var data = new LocalDataService();
            _stepDone = new TutorialStepDone();
            _quests = new QuestManager(data, models);
            // The quest manager is loaded before the tutorial manager is built on top of it.
            _quests.Load();
            var tutorial = new TutorialManager(data, _quests, models, _stepDone, start, signals);
            tutorial.Load();
            return tutorial;
        }

        [Fact]
        public void QuestsRunInOrderOnTheirStepsAndProgressIsSaved()
        {
            Application.SetPersistentDataPath(SaveFolder);
            var path = Path.Combine(AppContext.BaseDirectory, "Data", "QuestModels.json");
            var models = JsonSerializer.Deserialize<QuestModels>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
            var quests = models.Quests;
            Load(models);
            // The second quest's step is fired first and must be ignored: the expected events hold
            // nothing for it until the first quest is done.
            _stepDone.Fire(quests[1].Step);
            _stepDone.Fire(quests[0].Step);
            Assert.Equal(new[] { "start " + quests[0].Name, "done " + quests[0].Name, "start " + quests[1].Name }, _events);

            // A second load over the same saved data resumes at the second quest.
            var tutorial = Load(models);
            Assert.Equal(quests[1].Name, tutorial.CurrentTutorialName());
            // The end quest finishes as soon as it starts.
            foreach (var quest in quests.GetRange(1, quests.Count - 2))
            {
                // The range runs from index 1 to Count - 2, so with ten quests it covers 1 to 8.
                // This skips the finished first quest and the last (end) quest, and the tutorial
                // must not be done before any of these steps.
                Assert.False(tutorial.TutorDone());
                _stepDone.Fire(quest.Step);
            }
            Assert.True(tutorial.TutorDone());
            Assert.Contains("Tutorial35_NewIsland,start Tutorial36_IslandZombie,start Tutorial37_FindBoxes,start Tutorial38_ReturnToRaft",
                string.Join(",", _events.FindAll(e => e.StartsWith("start"))));
            Assert.Equal("done " + tutorial.EndTutorialQuestName, _events[_events.Count - 1]);
            Assert.Equal("", tutorial.CurrentTutorialName());

            _quests.Clear();
            _events.Clear();
            // After the quest manager's Clear and an emptied event list, a third load must read
            // the tutorial as done from its JSON and fire no event at all.
            Assert.True(Load(models).GetJson().IsTutorialDone);
            Assert.Empty(_events);
        }
    }
}
