using System;
using System.Collections.Generic;

namespace Quests
{
    /// <summary>
    /// The quests in the order they run: each finishes when its Step is reported done
    /// (TutorialStepDone). EndTutorialQuest names the quest that ends the tutorial; it finishes
    /// once it has started.
    /// </summary>
    public class QuestModels
    {
        [Serializable]
        public class Quest
        {
            public string Name;
            public string Step;
            /// <summary>
            /// Its step is reported by the first launch's tutorial view alone.
            /// </summary>
            public bool FirstLaunch;
        }

        public List<Quest> Quests = new List<Quest>();
        public string EndTutorialQuest;
    }
}
