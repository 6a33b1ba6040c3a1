using System;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// Which enemy, and how many, an island of the given archipelago gets from island number
    /// Island on.
    /// </summary>
    [Serializable]
    public class EnemyOnIsland
    {
        public int Arcipelago;
        public int Island;
        public string EnemyUid;
        public int EnemyCount;
    }
}
