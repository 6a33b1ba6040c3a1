/*
 * Table of the keyboard and mouse keys that widgets pass to UIButtons when they register bindings.
 * The fields are static and not readonly, so code can rebind them at runtime, and only
 * registrations made afterwards use the new key.
 */
using Survival.Signals;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Widgets.UI.Controll
{
    public static class AssignedButtons
    {
        /// <summary>
        /// Cells map to keys by index: Belt[0] is key 1 and Belt[4] is key 5. UIContainerDisplay
        /// indexes this array with its cell index.
        /// </summary>
        public static KeyCode[] Belt = {KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5};
        public static KeyCode ActionButton = KeyCode.Mouse0;
        public static KeyCode AddActionButton = KeyCode.E;
        public static KeyCode AddActionButton2 = KeyCode.Mouse1;
        public static KeyCode InventoryButton = KeyCode.I;
        public static KeyCode CraftButton = KeyCode.C;
        public static KeyCode MapButton = KeyCode.M;
        public static KeyCode PauseButton = KeyCode.Escape;
        public static KeyCode ProcessesButton = KeyCode.P;
        public static KeyCode QuestButton = KeyCode.Q;
    }
}
