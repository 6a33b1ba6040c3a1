using System.Collections.Generic;

namespace DefaultNamespace.Survival.Ai.Enemy
{
    /// <summary>
    /// The enemy models of the game, by uid.
    /// </summary>
    public class EnemyModels
    {
        public List<EnemyModel> Models = new List<EnemyModel>();

        public IEnumerable<EnemyModel> GetAll()
        {
            return Models;
        }

        /// <summary>
        /// Null when no model has the uid.
        /// </summary>
        public EnemyModel Get(string uid)
        {
            return Models.Find(m => m.Uid == uid);
        }
    }
}
