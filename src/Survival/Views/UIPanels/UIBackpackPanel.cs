using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    /// <summary>
    /// The backpack screen's view of an opened drop container: one item cell per slot.
    /// </summary>
    public class UIBackpackPanel : AbstractPanel
    {
        [SerializeField] private UIContainerDisplay _container;

        public void Show(IStorage storage)
        {
            _container.Initialize(storage);
            _container.Refresh();
        }
    }
}
