/*
 * Mirrors an IStorage as a set of item cells, pooling cell instances under this transform.
 * Initialize must come first: it stores the storage and builds one active cell per storage slot.
 * It reuses inactive cells and instantiates new ones only when the pool runs out. Refresh copies
 * each storage cell into the UI cell at the same index. Listen sends both cell clicks and belt
 * number keys, through the UIButtons on this object, to the same int callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Models;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Helpers;
using InteractableInterface.StandartView;

namespace Survival.Widgets
{
    public class UIContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIItemCell _prefab;

        [Inject] DiContainer _di;

        public readonly List<UIItemCell> _cells = new List<UIItemCell>();

        private IStorage _storage;

        private Transform _container;

        private Action<int> _onPress;

        public void Initialize(IStorage storage)
        {
            _storage = storage;
            _container = transform;
            Build(storage.Length);
        }

        private void Build(int count)
        {
            // Deactivating everything first lets the display shrink. With 8 pooled cells and a
            // storage of 5, cells 0–4 are reactivated and 5–7 stay hidden.
            foreach (var cell in _cells)
            {
                GameObjectHelpers.Deactivate(cell);
            }

            for (int i = 0; i < count; i++)
            {
                var cell = Get();
                cell.Clear();
                GameObjectHelpers.Activate(cell);
            }
        }

        private UIItemCell Get()
        {
            // Picks the lowest-index inactive cell, and Build activates it before the next call.
            // Active cells therefore keep list order, matching storage indexes.
            return _cells.FirstOrDefault(x => !x.gameObject.activeSelf) ?? Create();
        }

        private UIItemCell Create()
        {
            var cell = Instantiate(_prefab, _container, false);
            // Lets Zenject fill the [Inject] members on the new cell's components.
            _di.InjectGameObject(cell.gameObject);
            _cells.Add(cell);
            return cell;
        }

        public void Refresh()
        {
            // Expects _cells to hold at least as many entries as the storage has cells, which
            // Build from Initialize provides.
            for (int i = 0; i < _storage.Cells.Length; i++)
            {
                var model = _storage.Cells[i];
                var cell = _cells[i];
                // Empty slots are cleared and deselected, so a selection does not linger after the
                // item is gone.
                if (model.Thing == null)
                {
                    cell.Clear();
                    cell.Deselect();
                    continue;
                }

                cell.Set(model.Thing.Icon, model.Thing.BackgroundIcon, model.Quantity.ToString(), model.DurabilityPercent);

                if (model.Selected)
                {
                    cell.Select();
                }
                else
                {
                    cell.Deselect();
                }
            }
        }

        public void Listen(Action<int> onClick)
        {
            var uibuttons = GetComponent<UIButtons>();
            _onPress = onClick;
            // Walks every pooled cell, inactive ones included. Belt has five keys, so this expects
            // at most five cells.
            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].Listen(i, onClick);
                // A number key calls OnButtonClick with this cell's index.
                uibuttons.Listen(new KeyAction(AssignedButtons.Belt[i], OnButtonClick, i));
            }
        }

        private void OnButtonClick(int index)
        {
            var button = _cells[index].gameObject.GetComponent<InteractableComponentBelt>(); 
            if (button != null)
            {
                // Simulates a click on the cell's belt interactable, with null event data, before
                // calling the callback.
                button.OnPointerClick(null);
            }

            _onPress?.Invoke(index);
        }

        public void Unlisten()
        {
            var uibuttons = GetComponent<UIButtons>();
            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].Unlisten();
                // Removes every binding on each belt key, including bindings from other
                // components.
                uibuttons.Unlisten(AssignedButtons.Belt[i]);
            }
        }
    }
}
