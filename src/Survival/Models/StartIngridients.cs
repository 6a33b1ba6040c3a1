using System.Collections.Generic;
using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// The start kit of a new game: one Belt cell per Belt entry, Backpack entries from the first
    /// free cell.
    /// </summary>
    public class StartIngridients
    {
        public List<Ingredient> Backpack = new List<Ingredient>();
        public Ingredient[] Belt = new Ingredient[0];
    }
}
