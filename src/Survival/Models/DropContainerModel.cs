using System.Collections.Generic;
using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// A kind of drop container: the loot rolled when it is opened, and what breaking the closed
    /// one gives.
    /// </summary>
    public class DropContainerModel
    {
        public class ContainerOpened
        {
            public class Drop
            {
                public string Uid;
                public int Min = 1;
                public int Max = 1;
                /// <summary>
                /// Chance in percent that the drop is in the container.
                /// </summary>
                public int Chance = 100;
            }

            public string Icon;
            public List<Drop> Drops = new List<Drop>();

            /// <summary>
            /// Rolls each drop: present with its Chance, with a count between Min and Max.
            /// </summary>
            public List<ItemEntry> GetEntries()
            {
                var entries = new List<ItemEntry>();
                foreach (var drop in Drops)
                {
                    if (UnityEngine.Random.Range(0, 100) >= drop.Chance)
                    {
                        continue;
                    }
                    entries.Add(new ItemEntry {Uid = drop.Uid, Count = UnityEngine.Random.Range(drop.Min, drop.Max + 1)});
                }

                return entries;
            }
        }

        public class ContainerClosed
        {
            public class Ingredient
            {
                public string Name;
                public int Count;
            }

            public List<Ingredient> Items = new List<Ingredient>();
        }

        public string Uid;
        public string Name;
        public bool IsAnimation;
        /// <summary>
        /// The dublons a dublon chest holds.
        /// </summary>
        public int Dublons;
        public ContainerOpened OpenedContainer = new ContainerOpened();
        public ContainerClosed ClosedContainer = new ContainerClosed();
    }
}
