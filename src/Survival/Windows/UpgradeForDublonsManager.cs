namespace Survival.Windows
{
    /// <summary>Window that offers a station upgrade for dublons, opened with the price.</summary>
    public class UpgradeForDublonsManager
    {
    }
}
