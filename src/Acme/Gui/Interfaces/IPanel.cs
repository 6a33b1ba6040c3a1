namespace Acme.Gui.Interfaces
{
    /// <summary>A HUD panel that listens to its signals while shown.</summary>
    public interface IPanel
    {
        void Listen();

        void Unlisten();
    }
}
