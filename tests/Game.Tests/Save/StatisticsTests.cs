/*
 * Checks that StatisticsManager counts increment and add signals per key, and that SaveLocal
 * stores those counts so a new manager over a new data service reads them. ClearLocal empties the
 * local count, and a later manager also reads 0, while the global entry keeps its count.
 */
using Acme.Cloud.DataService;
using Statistics;
using Statistics.Signals;
using UnityEngine;
using Xunit;

namespace Game.Tests.Save
{
    public class StatisticsTests : SceneTest
    {
        [Fact]
        public void CountsAreKeptBySaveLocalAndEmptiedByClearLocal()
        {
            Application.SetPersistentDataPath(SaveFolder);
            var inc = new StatisticsInc();
            var add = new StatisticsAdd();
            var statistics = new StatisticsManager(inc, add, new LocalDataService());
            inc.Fire("launch");
            inc.Fire("launch");
            add.Fire("distance", 2.5);
            add.Fire("distance", 4);
            Assert.Equal(2, statistics.Get("launch"));
            // Get counts reports, so two adds give 2, while the global entry sums their amounts:
            // 2.5 + 4 = 6.5.
            Assert.Equal(2, statistics.Get("distance"));
            Assert.Equal(6.5, statistics.GetGlobalEntry("distance").Total);
            // A key never reported reads 0.
            Assert.Equal(0, statistics.Get("none"));
            statistics.SaveLocal();

            var read = new StatisticsManager(new StatisticsInc(), new StatisticsAdd(), new LocalDataService());
            Assert.Equal(2, read.Get("launch"));
            read.ClearLocal();
            Assert.Equal(0, read.Get("launch"));
            Assert.Equal(2, read.GetGlobalEntry("launch").Count);
            Assert.Equal(0, new StatisticsManager(inc, add, new LocalDataService()).Get("launch"));
        }
    }
}
