using Acme.Gui.Interfaces;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using UnityEngine;

namespace Survival.Windows
{
    /// <summary>
    /// Backpack window, opened with the kind of container shown beside it: the current drop
    /// container's items, for a closed one ("DropContainerClosed") the items that break it,
    /// shown again whenever they change.
    /// </summary>
    public class BackpackManager : IWindow<string>
    {
        private readonly UIBackpackPanel _view;
        private readonly DropContainerManager _containers;
        private string _kind;
        private Storage _shown;

        public BackpackManager(UIBackpackPanel view, DropContainerManager containers)
        {
            _view = view;
            _containers = containers;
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
            _shown = _kind == "DropContainerClosed" ? current.ItemsToBreak : current.ItemsToDrop;
            _shown.Changed += Refresh;
            Refresh();
        }

        public void Unlisten()
        {
            _shown.Changed -= Refresh;
        }

        private void Refresh()
        {
            _view.Show(_shown);
        }
    }
}
