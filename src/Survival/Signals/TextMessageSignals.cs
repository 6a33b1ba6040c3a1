using Zenject;

namespace Survival.Signals
{
    /// <summary>Shows a text message (a localization key) on the HUD and hides it.</summary>
    public class TextMessageSignals
    {
        public class ShowSignal : Signal<string, ShowSignal> { }

        public class HideSignal : Signal<HideSignal> { }

        public readonly ShowSignal Show = new ShowSignal();
        public readonly HideSignal Hide = new HideSignal();
    }
}
