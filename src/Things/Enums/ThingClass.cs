namespace Things.Enums
{
    /// <summary>
    /// Kind of an item; food and water are consumed into hunger and thirst.
    /// </summary>
    public enum ThingClass
    {
        None,
        Food,
        Water
    }
}
