namespace Things.Models.Components
{
    /// <summary>
    /// What one item gives to the player's hunger and thirst when consumed.
    /// </summary>
    public class Consume
    {
        public int Hunger;
        public int Thirst;
    }
}
