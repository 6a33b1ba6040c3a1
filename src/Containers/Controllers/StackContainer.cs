/*
 * The Belt and Backpack are fetched from the factory on every call instead of being kept, so a
 * container that appears later, whether made or loaded from saved data, is picked up, and a
 * missing one is skipped. Counting, space checks and adding walk the cells Belt first, while
 * removing walks them backwards. Each method that changes cells ends by firing the storages so
 * that their displays refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Containers.Models.Storage;
using Survival.Signals;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// The player's inventory: the Belt and Backpack containers taken as one stack of cells, Belt
    /// first. The selected Belt cell is the item in the hands. AddItem puts items in.
    /// </summary>
    public class StackContainer
    {
        private readonly ContainersFactory _factory;
        private readonly Items _items;

        public StackContainer(ContainersFactory factory, Items items, AddItem addItem)
        {
            _factory = factory;
            _items = items;
            addItem.Listen(OnAddItem);
        }

        public Cell Selected()
        {
            var belt = _factory.Get("Belt");
            // Null both when there is no Belt and when no Belt cell is selected.
            return belt == null ? null : Array.Find(belt.Storage.Cells, cell => cell.Selected);
        }

        /// <summary>
        /// Selects the Belt cell at index and deselects the others; selecting the selected cell
        /// again deselects it.
        /// </summary>
        public void Select(int index)
        {
            var belt = _factory.Get("Belt");
            if (belt == null)
            {
                return;
            }

            var cells = belt.Storage.Cells;
            for (var i = 0; i < cells.Length; i++)
            {
                // With four cells and cell 2 selected, Select(2) leaves every cell deselected, and
                // an index outside 0..3 also deselects all of them.
                cells[i].Selected = i == index && !cells[i].Selected;
            }
            // Only the Belt changed, so only its storage fires.
            belt.Storage.Fire();
        }

        public int Count(ThingType thing)
        {
            var count = 0;
            foreach (var cell in Cells())
            {
                if (!cell.IsEmpty() && cell.Thing.Uid == thing)
                {
                    count += cell.Quantity;
                }
            }

            return count;
        }

        public bool IsEnoughSpace(ThingType thing, int count)
        {
            var item = _items.Get(thing.Uid);
            if (item == null)
            {
                return false;
            }

            // With StackSize 20, one empty cell and one cell holding 15 give 20 + 5 = 25 of room,
            // so 25 fits and 26 does not.
            var space = 0;
            foreach (var cell in Cells())
            {
                if (cell.IsEmpty())
                {
                    space += item.StackSize;
                }
                else if (cell.Thing.Uid == thing)
                {
                    space += item.StackSize - cell.Quantity;
                }
            }

            return space >= count;
        }

        /// <summary>
        /// Takes count of the thing, from the Backpack first so the Belt keeps its tools.
        /// </summary>
        public void Remove(ThingType thing, int count)
        {
            // Reverse reads the whole sequence first, then starts from the last Backpack cell.
            // When fewer than count are held, every matching cell is emptied and the rest of count
            // is dropped.
            foreach (var cell in Cells().Reverse())
            {
                if (count <= 0)
                {
                    break;
                }
                if (cell.IsEmpty() || cell.Thing.Uid != thing)
                {
                    continue;
                }

                // A cell holding 3 with count 5 gives up 3, and 2 are then taken from the next
                // matching cell.
                var taken = cell.Quantity < count ? cell.Quantity : count;
                cell.Remove(taken);
                count -= taken;
            }
            Fire();
        }

        /// <summary>
        /// Stacks onto cells holding the item, then fills empty cells, Belt before Backpack.
        /// </summary>
        private void OnAddItem(string uid, int count)
        {
            UnityEngine.Debug.Log("[StackContainer] +" + count + " " + uid);
            var item = _items.Get(uid);
            foreach (var cell in Cells())
            {
                // The first pass only tops up existing stacks. With StackSize 20, cells holding
                // 18, empty, empty, and 25 added, cell 0 takes 2, which leaves 23.
                if (count > 0 && !cell.IsEmpty() && cell.Thing.Uid == item.Uid)
                {
                    count = cell.SafeAdd(count);
                }
            }

            // The second pass continues the example: cell 1 gets 20 and cell 2 gets 3.
            foreach (var cell in Cells())
            {
                if (count > 0 && cell.IsEmpty())
                {
                    var put = count < item.StackSize ? count : item.StackSize;
                    cell.Put(item, put);
                    count -= put;
                }
            }
            Fire();
            // Whatever did not fit is only logged and is not kept anywhere.
            if (count > 0)
            {
                UnityEngine.Debug.LogError("[StackContainer] no space for " + count + " " + uid);
            }
        }

        /// <summary>
        /// Lazy, so each enumeration calls Containers() again and fetches the containers again.
        /// </summary>
        private IEnumerable<Cell> Cells()
        {
            foreach (var container in Containers())
            {
                foreach (var cell in container.Storage.Cells)
                {
                    yield return cell;
                }
            }
        }

        private IEnumerable<CellContainer> Containers()
        {
            var belt = _factory.Get("Belt");
            if (belt != null)
            {
                yield return belt;
            }
            var backpack = _factory.Get("Backpack");
            if (backpack != null)
            {
                yield return backpack;
            }
        }

        private void Fire()
        {
            foreach (var container in Containers())
            {
                container.Storage.Fire();
            }
        }
    }
}
