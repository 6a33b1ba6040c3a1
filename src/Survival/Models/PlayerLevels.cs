namespace Survival.Models
{
    /// <summary>
    /// The player's levels, indexed by level number.
    /// </summary>
    public class PlayerLevels
    {
        public class Level
        {
            public int HitPoints;
        }

        public Level[] Levels = new Level[0];
    }
}
