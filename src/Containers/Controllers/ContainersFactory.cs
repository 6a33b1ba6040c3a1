using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Containers.Models.Storage;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// Makes the player's containers and remembers them by Uid; a container saved before is
    /// filled back from the data service ("Container." + Uid).
    /// </summary>
    public class ContainersFactory
    {
        private const string PREFIX = "Container.";

        private readonly Items _items;
        private readonly IDataService _data;
        private readonly Dictionary<string, CellContainer> _containers = new Dictionary<string, CellContainer>();

        public ContainersFactory(Items items, IDataService data)
        {
            _items = items;
            _data = data;
        }

        public CellContainer Cell(Settings settings)
        {
            var container = Get(settings.Uid);
            if (container != null)
            {
                return container;
            }

            container = new CellContainer(settings, _items);
            _containers[settings.Uid] = container;
            return container;
        }

        /// <summary>
        /// The container made or saved under this uid, or null when there is none.
        /// </summary>
        public CellContainer Get(string uid)
        {
            CellContainer container;
            if (_containers.TryGetValue(uid, out container))
            {
                return container;
            }

            if (!_data.Has(PREFIX + uid))
            {
                return null;
            }

            var entries = _data.GetObject<List<ItemEntry>>(PREFIX + uid);
            container = new CellContainer(new Settings {Uid = uid, Size = entries.Count}, _items);
            for (var i = 0; i < entries.Count; i++)
            {
                if (entries[i].Uid != null)
                {
                    container.Storage.Cells[i].Put(_items.Get(entries[i].Uid), entries[i].Count);
                }
            }
            _containers[uid] = container;
            return container;
        }

        /// <summary>
        /// Writes every container, one entry per cell (a null Uid for an empty cell).
        /// </summary>
        public void Save()
        {
            foreach (var container in _containers.Values)
            {
                var entries = new List<ItemEntry>();
                foreach (var cell in container.Storage.Cells)
                {
                    entries.Add(cell.IsEmpty()
                        ? new ItemEntry()
                        : new ItemEntry {Uid = cell.Thing.Uid.Uid, Count = cell.Quantity});
                }
                _data.SetObject(PREFIX + container.Uid, entries);
            }
            _data.Save();
        }
    }
}
