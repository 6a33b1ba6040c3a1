/*
 * Checks that stations registered straight into StationManager make their recipe's result on each
 * completed cycle of engine time, and that a heated station stops once its fuel runs out. Add
 * gives a manufacture a one-result recipe, an input, a single output cell and a progress entry,
 * then registers it. The test reads the returned output cells after Engine.Run.
 */
using Acme.Analytics;
using Containers.Models;
using Manufactures;
using Survival.Controllers;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests.Stations
{
    public class ProductionTests : StationTest
    {
        /// <summary>
        /// Builds a recipe whose only result is amount of the named item, with a Duration of 10,
        /// and returns the output array so the caller can read what was produced.
        /// </summary>
        private Cell[] Add(IManufacture manufacture, string result, int amount, Heat heat = null, Cell[] input = null)
        {
            var item = Get<Items>().Get(result);
            manufacture.Recipe = new StationRecipe
            {
                Result = new[] { Need(item, amount) },
                Duration = 10
            };
            // Without input the station gets an empty array, so recipes that consume nothing can
            // still run.
            manufacture.Input = input ?? new Cell[0];
            manufacture.Output = new[] { new Cell() };
            manufacture.Progress = new LongEntry("Progress");
            // The key joins the result with the manufacture's type name, so different station
            // types making the same item do not clash.
            Get<StationManager>().Add(result + manufacture.GetType().Name, new StationInstance { Manufacture = manufacture, Heat = heat });
            return manufacture.Output;
        }

        [Fact]
        public void StationsProduceEachTickAndFuelLastsByItsCalorificValue()
        {
            StartScene();
            var analytics = Get<AnalyticsManager>();
            var fabric = Add(new Fabric("Garden", analytics), "Leaf", 1);
            var collector = Add(new Collector("Net", analytics), "Plastic", 2);
            var container = Add(new DropContainer(), "Scrap", 1);
            var fish = Get<Items>().Get("RawFish");
            // The callback does nothing here; only the cells and heat are asserted.
            var grill = new Manufacture("Grill", analytics, (uid, count) => { });
            var heat = new Heat { Callories = new LongEntry("Callories"), Input = Holding(Get<Items>().Get("Wood"), 1) };
            var cooked = Add(grill, "CookedFish", 1, heat, new[] { Holding(fish, 10) });
            // The consume list is set after Add, because Add replaces the whole recipe.
            grill.Recipe.Consume = new[] { Need(fish, 1) };

            // 55 units of run time at a duration of 10 give 5 full cycles; the remaining 5 are not
            // enough for a sixth.
            Engine.Run(55);

            // 5 cycles × 1 leaf gives 5, and 5 × 2 plastic gives 10.
            Assert.Equal(5, fabric[0].Quantity);
            Assert.Equal(10, collector[0].Quantity);
            Assert.True(container[0].IsEmpty());
            // The grill stops after 3 fish once its single wood is gone, so 10 − 3 = 7 raw fish
            // remain.
            Assert.Equal(3, cooked[0].Quantity);
            Assert.Equal(7, grill.Input[0].Quantity);
            Assert.True(heat.Input.IsEmpty());
        }
    }
}
