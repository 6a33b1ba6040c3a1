namespace Survival.Windows
{
    /// <summary>Yes/no question popup, opened with the message key and the answers' actions.</summary>
    public class YesNoPopupManager
    {
    }
}
