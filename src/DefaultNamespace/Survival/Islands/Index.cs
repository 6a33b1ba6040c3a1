using System;

namespace DefaultNamespace.Survival.Islands
{
    /// <summary>
    /// Where an island stands in the sequence: its archipelago and its number there. The tutorial
    /// island is archipelago 0.
    /// </summary>
    [Serializable]
    public class Index
    {
        private const int TUTORIAL_ARCIPELAGO = 0;

        public int Arcipelago;
        public int Island;

        public Index()
        {
        }

        public Index(int arcipelago, int island)
        {
            Arcipelago = arcipelago;
            Island = island;
        }

        public static Index GetTutorial()
        {
            return new Index(TUTORIAL_ARCIPELAGO, 1);
        }

        public bool IsTutorial()
        {
            return Arcipelago == TUTORIAL_ARCIPELAGO;
        }

        /// <summary>
        /// "archipelago.island", for example "1.3".
        /// </summary>
        public string GetUid()
        {
            return Arcipelago + "." + Island;
        }
    }
}
