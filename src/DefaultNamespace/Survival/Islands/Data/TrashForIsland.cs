using System;

namespace DefaultNamespace.Survival.Islands.Data
{
    /// <summary>
    /// A piece of trash (a pickable item, by uid) on one of the island's trash places.
    /// </summary>
    [Serializable]
    public class TrashForIsland
    {
        public string Uid;
        public int Place;

        public TrashForIsland()
        {
        }

        public TrashForIsland(string uid, int place)
        {
            Uid = uid;
            Place = place;
        }
    }
}
