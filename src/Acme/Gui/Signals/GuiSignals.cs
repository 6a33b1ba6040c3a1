using Zenject;

namespace Acme.Gui.Signals
{
    /// <summary>The game is paused (true) or resumed (false).</summary>
    public class Pause : Signal<bool, Pause> { }

    /// <summary>A shark attacks the raft (true) or the attack is over (false).</summary>
    public class SharkAttacked : Signal<bool, SharkAttacked> { }

    /// <summary>Closes the window on top (WindowsController listens).</summary>
    public class OnBack : Signal<OnBack> { }
}
