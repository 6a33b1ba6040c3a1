using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// What a station takes and makes, and how many seconds one batch lasts.
    /// </summary>
    public class StationRecipe
    {
        public Ingredient[] Consume = new Ingredient[0];
        public Ingredient[] Result = new Ingredient[0];
        public int Duration;
    }
}
