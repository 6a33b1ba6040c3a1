using Zenject;

namespace Quests.Signals
{
    /// <summary>
    /// Quest signals: Done is raised with the name of each quest that finishes.
    /// </summary>
    public class QuestSignals
    {
        public class DoneSignal : Signal<string, DoneSignal> { }

        public readonly DoneSignal Done = new DoneSignal();
    }
}
