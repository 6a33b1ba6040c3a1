namespace Survival.Windows
{
    /// <summary>Backpack window, opened with the kind of container shown beside it.</summary>
    public class BackpackManager
    {
    }
}
