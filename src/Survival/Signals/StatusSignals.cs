using Zenject;

namespace Survival.Signals
{
    /// <summary>Shows and hides the status bar of the HUD (StatusManager routes them to the view).</summary>
    public class StatusSignals
    {
        public class ShowSignal : Signal<ShowSignal> { }

        public class HideSignal : Signal<HideSignal> { }

        public readonly ShowSignal Show = new ShowSignal();
        public readonly HideSignal Hide = new HideSignal();
    }
}
