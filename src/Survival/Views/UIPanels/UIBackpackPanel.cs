using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// The backpack screen's view of an opened drop container: one item cell per slot, a click
    /// on one reporting its index.
    /// </summary>
    public class UIBackpackPanel : AbstractPanel
    {
        [SerializeField] private UIContainerDisplay _container;

        public void Show(IStorage storage, Action<int> onClick)
        {
            _container.Initialize(storage);
            _container.Refresh();
            for (var i = 0; i < storage.Length; i++)
            {
                _container._cells[i].Listen(i, onClick);
            }
        }
    }
}
