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
            foreach (var item in List)
            {
                if (item.Uid != null && item.Uid.Uid == uid)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
