using System.Collections.Generic;
using System.Linq;
using Manufactures;

namespace Survival.Models
{
    /// <summary>
    /// A station built on the raft: its saved data entries, what it makes and its storages.
    /// </summary>
    public class StationInstance
    {
        public string Name;
        public List<LongEntry> Data = new List<LongEntry>();
        public IManufacture Manufacture;
        /// <summary>
        /// The fuel store of a station that burns fuel, null for the others.
        /// </summary>
        public Heat Heat;
        public List<StationRecipe> Recipes = new List<StationRecipe>();
        public Storage StorageInput = new Storage(new Storage.Settings());
        public Storage StorageOutput = new Storage(new Storage.Settings());
        public StationUpgrade[] Upgrades = new StationUpgrade[0];

        /// <summary>The upgrade to the next level, indexed by the Level entry.</summary>
        public StationUpgrade NextUpgrade => Upgrades[Data.First(d => d.Key == "Level").Value];

        /// <summary>One level up: the count of cooks towards the next one starts again.</summary>
        public void LevelUp()
        {
            var level = Data.First(d => d.Key == "Level");
            level.Value++;
            Data.First(d => d.Key == "ProcessCount").Value = 0;
            UnityEngine.Debug.Log("[Station] " + Name + " level " + (level.Value + 1));
        }
    }
}
