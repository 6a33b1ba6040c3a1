using Acme.Gui.Interfaces;
using Spreadsheets.Stepables;

namespace Survival.Interfaces
{
    /// <summary>
    /// A crafting window (a station screen): the window system attaches it and listens on open,
    /// unlistens and detaches on back, and steps it each frame while it is not paused.
    /// </summary>
    public interface ICrafting : IWindow, IStepable
    {
    }
}
