namespace Survival.Windows
{
    /// <summary>Popup that asks to build a status storage, opened with its name.</summary>
    public class BuildStatusStoragePopupManager : Popup<string>
    {
        protected override string Text()
        {
            return Localization.Get("BuildStatusStorage", Param);
        }
    }
}
