namespace Survival.Windows
{
    /// <summary>Popup with a message, opened with its localization key.</summary>
    public class AlertPopupManager
    {
    }
}
