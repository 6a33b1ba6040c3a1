using System.Collections.Generic;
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
    }
}
