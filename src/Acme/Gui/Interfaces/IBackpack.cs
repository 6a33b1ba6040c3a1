namespace Acme.Gui.Interfaces
{
    /// <summary>A window of the player's storages (the status storage screen).</summary>
    public interface IBackpack : IWindow
    {
    }
}
