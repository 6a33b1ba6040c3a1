using System.Collections.Generic;

namespace Things.Models
{
    /// <summary>
    /// The item data of the game, looked up by uid.
    /// </summary>
    public class Items
    {
        public List<Item> List = new List<Item>();

        public Item Get(string uid)
        {
            return List.Find(item => item.Uid != null && item.Uid.Uid == uid);
        }
    }
}
