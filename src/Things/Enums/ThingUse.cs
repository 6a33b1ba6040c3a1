namespace Things.Enums
{
    /// <summary>
    /// What an item does when held in the hands.
    /// </summary>
    public enum ThingUse
    {
        None,
        Hook,
        MetalHook,
        Spear
    }
}
