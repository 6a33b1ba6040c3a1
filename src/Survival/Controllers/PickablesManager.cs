using System;
using Acme.Gui.Controllers;
using Containers.Controllers;
using Survival.Signals;
using Survival.Windows;
using Things.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// Puts the items the player picks up into the player's containers (AddItem: Belt first,
    /// then Backpack).
    /// </summary>
    public class PickablesManager
    {
        private readonly StackContainer _container;
        private readonly AddItem _addItem;
        private readonly WindowsController _windows;

        public PickablesManager(StackContainer container, AddItem addItem, WindowsController windows)
        {
            _container = container;
            _addItem = addItem;
            _windows = windows;
        }

        /// <summary>
        /// Takes one item of this uid. With checkSpace, full containers keep the item waiting in
        /// the not-enough-space popup, which takes it once space is made.
        /// </summary>
        public void Take(string uid, bool checkSpace)
        {
            if (checkSpace && !_container.IsEnoughSpace(new ThingType(uid), 1))
            {
                _windows.Window<NotEnoughSpacePopupManager, Action[]>()
                    .Fire(new Action[] { () => Take(uid, checkSpace) });
                return;
            }

            _addItem.Fire(uid, 1);
        }
    }
}
