using System;
using Zenject;

namespace Dublons.Signals
{
    /// <summary>
    /// The dublon signals in one place: add, charge (enough / not enough), and charge when the
    /// given callback is called.
    /// </summary>
    public class DublonSignals
    {
        public class AddSignal : Signal<int, AddSignal> { }

        public class SubtractSignal : Signal<int, Action, Action, SubtractSignal> { }

        public class DelayedSubtractSignal : Signal<int, Action<Action>, Action, DelayedSubtractSignal> { }

        public readonly AddSignal DublonAdd = new AddSignal();
        public readonly SubtractSignal DublonSubtract = new SubtractSignal();
        public readonly DelayedSubtractSignal DublonDelayedSubtract = new DelayedSubtractSignal();
    }
}
