namespace Survival.Windows
{
    /// <summary>Popup that asks for attention (no internet, no video), opened with its message key.</summary>
    public class AlertAttentionPopupManager : AlertPopupManager
    {
    }
}
