/*
 * Polls the keyboard every frame for each registered KeyAction and invokes its callbacks.
 * Components register with Listen and can remove bindings by instance, by plain Action or by key.
 * A KeyAction can carry three kinds of callback. A key press fires each one that is set, while a
 * release reports only to the press callback, passing false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using Acme.Localization.Controllers;
using Survival.Views.Panels;
using Survival.Signals;
using Things.Models;
using Other.Controllers;


namespace Survival.Widgets.UI.Controll
{
    public class UIButtons : MonoBehaviour
    {
        private bool _lock;

        private readonly List<KeyAction> _actions = new List<KeyAction>();

        private void Update()
        {
            // Dispatches over a copy of the list, so a listener that adds or removes bindings
            // during dispatch changes them from the next frame on.
            try
            {
                foreach (var action in _actions.ToArray())
                {
                    // The press and release checks both run for each binding on every frame. A key
                    // pressed and released in the same frame therefore reports true and then
                    // false.
                    if (Input.GetKeyDown(action.KeyCode))
                    {
                        // When several bindings share a key, they all fire in the order they were
                        // registered.
                        action.Action?.Invoke();
                        action.ActionWithIndex?.Invoke(action.Index);
                        action.ActionWithPress?.Invoke(true);
                    }

                    if (Input.GetKeyUp(action.KeyCode) && action.ActionWithPress != null)
                    {
                        action.ActionWithPress.Invoke(false);
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                // Iterating a copy prevents errors from changing the list during dispatch. An
                // InvalidOperationException thrown by a callback is logged here, and the remaining
                // bindings are skipped for that frame.
                Debug.Log(e.Message);
                return;
            }
        }

        public void Listen(KeyAction action)
        {
            // Duplicates are not checked, so an instance added twice fires twice.
            _actions.Add(action);
        }

        public void Unlisten(KeyAction action)
        {
            // Removes only the first occurrence of this exact instance.
            _actions.Remove(action);
        }

        public void Unlisten(Action action)
        {
            // Compares by delegate equality. Only bindings made with the plain Action constructor
            // can match a non-null action.
            _actions.RemoveAll(x => x.Action == action);
        }
        
        public void Unlisten(KeyCode keyCode)
        {
            // Removes every binding on the key, including bindings registered by other components.
            _actions.RemoveAll(x => x.KeyCode == keyCode);
        }
    }

    /// <summary>
    /// Each constructor sets exactly one callback. The fields are public, so more callbacks can be
    /// added after construction.
    /// </summary>
    public class KeyAction
    {
        public KeyCode KeyCode;

        public Action Action;

        public Action<int> ActionWithIndex;
        /// <summary>
        /// Passed to ActionWithIndex, so one handler can serve several keys.
        /// </summary>
        public int Index;
        public Action<bool> ActionWithPress;

        public KeyAction(KeyCode keyCode, Action action)
        {
            KeyCode = keyCode;
            Action = action;
        }

        public KeyAction(KeyCode keyCode, Action<int> actionWithIndex, int index)
        {
            KeyCode = keyCode;
            ActionWithIndex = actionWithIndex;
            Index = index;
        }

        public KeyAction(KeyCode keyCode, Action<bool> actionWithPress)
        {
            KeyCode = keyCode;
            ActionWithPress = actionWithPress;
        }
    }
}
