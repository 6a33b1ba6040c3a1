using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// One level of a station: what the upgrade costs in ingredients or dublons, and the cooks it
    /// takes to reach the next level.
    /// </summary>
    public class StationUpgrade
    {
        public Ingredient[] Ingredients = new Ingredient[0];
        public int Level;
        public int ProcessCount;
        public int Dublons;
    }
}
