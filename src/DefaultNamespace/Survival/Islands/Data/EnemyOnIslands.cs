using System.Collections.Generic;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// The enemies of the islands by index: an entry holds for its archipelago from its island
    /// number until the next entry, so islands past the last one keep its enemies.
    /// </summary>
    public class EnemyOnIslands
    {
        public List<EnemyOnIsland> Islands = new List<EnemyOnIsland>();

        /// <summary>
        /// No entry for the index gives no enemies.
        /// </summary>
        public EnemyOnIsland Get(Index index)
        {
            EnemyOnIsland found = null;
            foreach (var entry in Islands)
            {
                if (entry.Arcipelago == index.Arcipelago && entry.Island <= index.Island
                    && (found == null || entry.Island > found.Island))
                {
                    found = entry;
                }
            }

            return found ?? new EnemyOnIsland {Arcipelago = index.Arcipelago, Island = index.Island};
        }
    }
}
