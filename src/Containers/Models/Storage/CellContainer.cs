using Things.Models;

namespace Containers.Models.Storage
{
    /// <summary>
    /// A named player container over a storage of cells; Put fills one cell with a thing resolved
    /// from the item data.
    /// </summary>
    public class CellContainer
    {
        private readonly Items _items;

        public CellContainer(Settings settings, Items items)
        {
            _items = items;
            Uid = settings.Uid;
            Storage = new global::Survival.Models.Storage(new global::Survival.Models.Storage.Settings {Size = settings.Size});
        }

        public string Uid { get; }

        public global::Survival.Models.Storage Storage { get; }

        public void Put(int index, ThingType thing, int count)
        {
            Storage.Cells[index].Put(_items.Get(thing.Uid), count);
            Storage.Fire();
        }
    }
}
