namespace Survival.Windows
{
    /// <summary>Popup that sends the player to upgrade a status storage, opened with its name.</summary>
    public class GoToStatusStoragePopupManager
    {
    }
}
