namespace Survival.Windows
{
    /// <summary>Crafting window of a station upgrade, opened with the craft's name.</summary>
    public class CraftUpgradableManager
    {
    }
}
