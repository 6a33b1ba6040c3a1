using System;

namespace Quests
{
    /// <summary>
    /// The tutorial's saved state.
    /// </summary>
    [Serializable]
    public class TutorialJson
    {
        public bool IsTutorialDone;
    }
}
