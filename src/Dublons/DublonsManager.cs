/*
 * Keeps the player's dublon balance in step with add, charge and deferred-charge signals, and
 * saves player data after each change. Subscriptions are made in the constructor and dropped when
 * the level unloads, and the player record is loaded in Initialize. A charge larger than the
 * balance fires a yes/no popup instead.
 */
using System;
using Acme.Gui.Controllers;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Survival.Controllers;
using Survival.Windows;
using Zenject;

namespace Dublons
{
    public class DublonsManager : IInitializable
    {
        /// <summary>
        /// Wraps the popup opener resolved from WindowsController; the payload pairs a message key
        /// with the button actions.
        /// </summary>
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<YesNoPopupManager, System.Collections.Generic.KeyValuePair<string, Action[]>>
                YesNoPopup;

            public Transitions(WindowsController window)
            {
                YesNoPopup =
                    window
                        .Window<YesNoPopupManager,
                            System.Collections.Generic.KeyValuePair<string, System.Action[]>>();
            }
        }

        private readonly DublonSignals _signals;
        private readonly UnloadLevel _unloadLevel;
        private readonly PlayerManager _playerManager;
        private readonly Transitions _transitions;
        /// <summary>
        /// Null until Initialize runs, and every handler reads it, so signals must not arrive
        /// before then.
        /// </summary>
        Save.Models.PlayerJson _player;

        public DublonsManager(DublonSignals signals, Transitions transitions, PlayerManager playerManager,
            UnloadLevel unloadLevel)
        {
            _signals = signals;
            _unloadLevel = unloadLevel;
            _transitions = transitions;
            _playerManager = playerManager;
            _signals.DublonAdd.Listen(OnAddDublons);
            _signals.DublonSubtract.Listen(OnSubtractDublons);
            _signals.DublonDelayedSubtract.Listen(OnDelayedSubstractDublons);
            _unloadLevel.Listen(OnUnloadLevel);
        }

        public void Initialize()
        {
            _player = _playerManager.GetPlayerJson();
        }

        /// <summary>
        /// Drops all four constructor subscriptions, this one included.
        /// </summary>
        void OnUnloadLevel()
        {
            _signals.DublonAdd.Unlisten(OnAddDublons);
            _signals.DublonSubtract.Unlisten(OnSubtractDublons);
            _signals.DublonDelayedSubtract.Unlisten(OnDelayedSubstractDublons);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        void OnSubtractDublons(int value, Action onEnough, Action onNotEnough)
        {
            int delta = _player.Dublon - value;
            // Balance 10, value 10 gives delta 0 and passes; value 12 gives -2, calls onNotEnough
            // if given, then opens the popup.
            if (delta < 0)
            {
                if (onNotEnough != null)
                    onNotEnough();

                OpenYesNoPopup();
                return;
            }

            // onEnough runs before the deduction and save, so it sees the old balance.
            onEnough();
            _player.Dublon = delta;
            _playerManager.SaveData();
        }


        /// <summary>
        /// The charge waits until the callback given to onEnough is invoked; value is then taken
        /// from the balance of that moment, so changes in between are kept.
        /// </summary>
        void OnDelayedSubstractDublons(int value, Action<Action> onEnough, Action onYes)
        {
            // Checked against the balance now; the popup path never calls onEnough or onYes.
            int delta = _player.Dublon - value;
            if (delta < 0)
            {
                OpenYesNoPopup();
                return;
            }

            // Nothing is charged until the caller invokes the action it is handed.
            onEnough(() =>
            {
                onYes();
                _player.Dublon -= value;
                _playerManager.SaveData();
            });
        }

        void OnAddDublons(int value)
        {
            _player.Dublon += value;
            _playerManager.SaveData();
        }

        void OpenYesNoPopup()
        {
            // Sends the key NotEnoughDublons with OpenBank as the single action.
            _transitions.YesNoPopup.Fire(
                new System.Collections.Generic.KeyValuePair<string, Action[]>("NotEnoughDublons", new Action[] {OpenBank}));
        }

        void OpenBank()
        {
        }
    }
}
