using System;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// An enemy placed on an island: the uid of its EnemyModel.
    /// </summary>
    [Serializable]
    public class Enemy
    {
        public string Uid;
    }
}
