using System;
using Containers.Controllers;
using Containers.Models;
using Containers.Models.Storage;
using Survival.Signals;
using Survival.Widgets;
using Things.Enums;
using UnityEngine;
using Zenject;

namespace Survival.Views.Panels
{
    /// <summary>
    /// The HUD's belt bar: shows the Belt's cells, selects one by a click or its number key, by
    /// the weapon it holds or by the tool's uid, and hides while HideBeltBar says so.
    /// </summary>
    public class UIHudBeltPanel : MonoBehaviour
    {
        [SerializeField] private UIContainerDisplay _cells;
        [SerializeField] private GameObject _bar;

        [Inject] private ContainersFactory _containers;
        [Inject] private StackContainer _stack;
        [Inject] private HideBeltBar _hideBeltBar;

        private CellContainer _belt;

        private void Start()
        {
            _hideBeltBar.Listen(Hide);
        }

        /// <summary>
        /// The Belt is made when the game loads, so the bar binds to it once it exists.
        /// </summary>
        private void Update()
        {
            if (_belt != null)
            {
                return;
            }

            _belt = _containers.Get("Belt");
            if (_belt == null)
            {
                return;
            }

            _belt.Storage.Changed += _cells.Refresh;
            _cells.Initialize(_belt.Storage);
            _cells.Listen(PressCell);
            _cells.Refresh();
        }

        private void OnDestroy()
        {
            _hideBeltBar.Unlisten(Hide);
            if (_belt != null)
            {
                _belt.Storage.Changed -= _cells.Refresh;
                _cells.Unlisten();
            }
        }

        /// <summary>
        /// A click on the selected cell puts its item away.
        /// </summary>
        public void PressCell(int index)
        {
            _stack.Select(index);
        }

        /// <summary>
        /// Takes a weapon in the hands: the selected cell if it holds one, else the first Belt
        /// cell that does. Returns that cell, or null when the Belt has no weapon.
        /// </summary>
        public Cell PressCellWeapon()
        {
            return Take(cell => cell.Thing.Use != ThingUse.None);
        }

        /// <summary>
        /// Takes the tool with this uid in the hands; false when the Belt holds none.
        /// </summary>
        public bool PressCellButton(string uid)
        {
            return Take(cell => cell.Thing.Uid.Uid == uid) != null;
        }

        /// <summary>
        /// The selected cell when its item matches, else the first Belt cell whose item does,
        /// selected; null when none does.
        /// </summary>
        private Cell Take(Func<Cell, bool> match)
        {
            var selected = _stack.Selected();
            if (selected != null && !selected.IsEmpty() && match(selected))
            {
                return selected;
            }

            var cells = _belt == null ? new Cell[0] : _belt.Storage.Cells;
            for (var i = 0; i < cells.Length; i++)
            {
                if (!cells[i].IsEmpty() && match(cells[i]))
                {
                    PressCell(i);
                    return cells[i];
                }
            }
            return null;
        }

        private void Hide(bool hide)
        {
            _bar.SetActive(!hide);
        }
    }
}
