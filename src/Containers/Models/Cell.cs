using Things.Models;

namespace Containers.Models
{
    /// <summary>
    /// One slot of a container: an item, its quantity and its wear. Empty when Thing is null.
    /// </summary>
    public class Cell
    {
        /// <summary>
        /// Durability used up, out of the item's Durability.
        /// </summary>
        private int _wear;

        public Item Thing { get; private set; }
        public int Quantity { get; private set; }
        public bool Selected { get; set; }

        public float DurabilityPercent
        {
            get
            {
                if (Thing == null || Thing.Durability <= 0)
                {
                    return 1f;
                }
                var left = Thing.Durability - _wear;
                return left <= 0 ? 0f : (float)left / Thing.Durability;
            }
        }

        public bool IsEmpty()
        {
            return Thing == null || Quantity <= 0;
        }

        public void Put(Item item, int quantity)
        {
            Set(item, quantity, 0);
        }

        public void Set(Item item, int quantity, int wear)
        {
            if (item == null || quantity <= 0)
            {
                Reset();
                return;
            }

            Thing = item;
            Quantity = quantity;
            _wear = wear;
        }

        public void Add(int count)
        {
            Quantity += count;
            if (Quantity <= 0)
            {
                Reset();
            }
        }

        /// <summary>
        /// Adds up to the item's StackSize and returns what did not fit.
        /// </summary>
        public int SafeAdd(int count)
        {
            if (Thing == null)
            {
                return count;
            }

            var room = Thing.StackSize - Quantity;
            var added = count < room ? count : room;
            if (added < 0)
            {
                added = 0;
            }
            Quantity += added;
            return count - added;
        }

        /// <summary>
        /// Takes count away; the cell empties when nothing is left.
        /// </summary>
        public void Remove(int count)
        {
            Add(-count);
        }

        public void Reset()
        {
            Thing = null;
            Quantity = 0;
            _wear = 0;
        }
    }
}
