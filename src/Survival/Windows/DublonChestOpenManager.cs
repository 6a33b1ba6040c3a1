namespace Survival.Windows
{
    /// <summary>Window of an opened dublon chest.</summary>
    public class DublonChestOpenManager
    {
    }
}
