/*
 * Keeps two name-keyed tallies, loaded from the data service when constructed and then changed
 * only in memory by the signal handlers. Nothing is stored until SaveLocal or ClearLocal runs.
 * Each report adds one to Count and its amount to Total, in both tallies.
 */
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Statistics.Models;
using Statistics.Signals;

namespace Statistics
{
    /// <summary>
    /// Counts StatisticsInc (one each) and StatisticsAdd (its amount) twice: for this game (local)
    /// and for all games (global); both are kept through the data service.
    /// </summary>
    public class StatisticsManager
    {
        private const string LOCAL_KEY = "Statistics.Local";
        private const string GLOBAL_KEY = "Statistics.Global";

        private readonly IDataService _data;
        private readonly Dictionary<string, StatisticsEntry> _local;
        private readonly Dictionary<string, StatisticsEntry> _global;

        public StatisticsManager(StatisticsInc inc, StatisticsAdd add, IDataService data)
        {
            _data = data;
            _local = Read(LOCAL_KEY);
            _global = Read(GLOBAL_KEY);
            inc.Listen(OnInc);
            add.Listen(OnAdd);
        }

        /// <summary>
        /// How many times it was reported in this game, 0 when none.
        /// </summary>
        public int Get(string name)
        {
            StatisticsEntry entry;
            // Gives the count of reports, not their sum: two StatisticsAdd("Wood", 5) give 2 here
            // and a Total of 10.
            return _local.TryGetValue(name, out entry) ? entry.Count : 0;
        }

        public StatisticsEntry GetGlobalEntry(string name)
        {
            StatisticsEntry entry;
            // Hands out the stored entry itself, so later reports show through the returned
            // object.
            return _global.TryGetValue(name, out entry) ? entry : null;
        }

        public void ClearLocal()
        {
            _local.Clear();
            // Also stores the global tally, so its pending counts are written out too.
            SaveLocal();
        }

        public void SaveLocal()
        {
            _data.SetObject(LOCAL_KEY, _local);
            _data.SetObject(GLOBAL_KEY, _global);
            _data.Save();
        }

        private void OnInc(string name)
        {
            // An increment is an add of 1, so for names only ever incremented Total equals Count.
            OnAdd(name, 1);
        }

        private void OnAdd(string name, double amount)
        {
            Add(_local, name, amount);
            Add(_global, name, amount);
            UnityEngine.Debug.Log("[Statistics] " + name + " +" + amount);
        }

        private static void Add(Dictionary<string, StatisticsEntry> entries, string name, double amount)
        {
            StatisticsEntry entry;
            // The first report of a name creates its entry, so Count starts at 1.
            if (!entries.TryGetValue(name, out entry))
            {
                entry = new StatisticsEntry();
                entries[name] = entry;
            }
            entry.Count++;
            entry.Total += amount;
        }

        private Dictionary<string, StatisticsEntry> Read(string key)
        {
            // A key that was never saved gives an empty tally.
            return _data.Has(key)
                ? _data.GetObject<Dictionary<string, StatisticsEntry>>(key)
                : new Dictionary<string, StatisticsEntry>();
        }
    }
}
