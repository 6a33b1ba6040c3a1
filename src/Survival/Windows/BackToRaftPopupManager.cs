namespace Survival.Windows
{
    /// <summary>Popup that offers the way back to the raft from far out.</summary>
    public class BackToRaftPopupManager
    {
    }
}
