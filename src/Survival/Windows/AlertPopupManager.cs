namespace Survival.Windows
{
    /// <summary>Popup with a message, opened with its localization key; OK closes it.</summary>
    public class AlertPopupManager : Popup<string>
    {
        protected override string Text()
        {
            return Localization.Get(Param);
        }
    }
}
