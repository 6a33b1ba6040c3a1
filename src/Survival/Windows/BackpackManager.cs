using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers.Controllers;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using UnityEngine;

namespace Survival.Windows
{
    /// <summary>
    /// Backpack window, opened with the kind of container shown beside it: the current drop
    /// container's items, for a closed one ("DropContainerClosed", or one broken before that
    /// drops nothing) the items that break it, shown again whenever they change. A click on an
    /// item takes it into the player's containers (breaking a closed one), or with too little
    /// space leaves it to the not-enough-space popup; the emptied container goes and the window
    /// closes. Opening a box (no enemy's body) reports the step BoxesFound.
    /// </summary>
    public class BackpackManager : IWindow<string>
    {
        private readonly UIBackpackPanel _view;
        private readonly DropContainerManager _containers;
        private readonly StackContainer _container;
        private readonly AddItem _addItem;
        private readonly WindowsController _windows;
        private readonly OnBack _onBack;
        private readonly TutorialStepDone _stepDone;
        private string _kind;
        private Storage _shown;

        public BackpackManager(UIBackpackPanel view, DropContainerManager containers, StackContainer container,
                               AddItem addItem, WindowsController windows, OnBack onBack, TutorialStepDone stepDone)
        {
            _view = view;
            _containers = containers;
            _container = container;
            _addItem = addItem;
            _windows = windows;
            _onBack = onBack;
            _stepDone = stepDone;
        }

        public string Uid => "Backpack";

        public void SetParam(string kind)
        {
            _kind = kind;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            var current = _containers.Current;
            _shown = _kind == "DropContainerClosed" || current.ItemsToDrop.Length == 0 ? current.ItemsToBreak : current.ItemsToDrop;
            _shown.Changed += Refresh;
            Refresh();
            if (current.Type != DropContainerManager.Container.ContainerType.Enemy)
            {
                _stepDone.Fire("BoxesFound");
            }
        }

        public void Unlisten()
        {
            _shown.Changed -= Refresh;
        }

        private void Refresh()
        {
            _view.Show(_shown, OnTake);
        }

        private void OnTake(int index)
        {
            var cell = _shown.Cells[index];
            if (cell.Thing == null)
            {
                return;
            }

            if (!_container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
            {
                _windows.Window<NotEnoughSpacePopupManager, Action[]>().Fire(new Action[] { () => OnTake(index) });
                return;
            }

            var current = _containers.Current;
            if (current.Type == DropContainerManager.Container.ContainerType.StorageClose)
            {
                _containers.Break(current);
            }
            _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
            cell.Reset();
            if (current.ItemsToDrop.Cells.Concat(current.ItemsToBreak.Cells).All(c => c.IsEmpty()))
            {
                _containers.DestroyCurrent();
                _onBack.Fire();
                return;
            }
            _shown.Fire();
        }
    }
}
