namespace Survival.Windows
{
    /// <summary>Popup shown when the containers are full, opened with the actions to run once space is made.</summary>
    public class NotEnoughSpacePopupManager
    {
    }
}
