namespace Survival.Windows
{
    /// <summary>
    /// The screen the player sees: the world (SURVIVAL), a backpack with a container open, or a
    /// station's screen. Activities act only on SURVIVAL.
    /// </summary>
    public enum ScreenState
    {
        SURVIVAL,
        Backpack,
        Station
    }
}
