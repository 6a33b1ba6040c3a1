namespace Things.Models
{
    /// <summary>
    /// An amount of a thing, as used in recipes, upgrades, the start kit and saved items.
    /// </summary>
    public class Ingredient
    {
        public ThingType Thing;
        public Item Item;
        public int Amount;
    }
}
