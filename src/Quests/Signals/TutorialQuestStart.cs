using Zenject;

namespace Quests.Signals
{
    /// <summary>
    /// Zenject signal raised with the name of each tutorial quest that starts.
    /// </summary>
    public class TutorialQuestStart : Signal<string, TutorialQuestStart>
    {
    }
}
