/*
 * Unit tests of station production over elapsed seconds, with no scene. Manufacture turns inputs
 * into outputs, while Collector and Fabric make results with no input. Each station gets a recipe,
 * cells and a Progress entry. Execute runs whole batches of the recipe's Duration, carries
 * leftover seconds in Progress, and returns the time it could not use. CalculateSteps gives -1
 * when no batch can run. MakeItem builds an item of a uid and stack size.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Containers.Models;
using Manufactures;
using Survival.Models;
using Things.Models;
using Xunit;

namespace Game.Tests.Stations
{
    public class ManufactureTests : StationTest
    {
        private static Item MakeItem(string uid, int stackSize)
        {
            return new Item { Uid = new ThingType(uid), StackSize = stackSize };
        }

        [Fact]
        public void ExecuteTakesInputsStacksOutputsAndCarriesProgress()
        {
            var wood = MakeItem("Wood", 20);
            var rope = MakeItem("Rope", 20);
            var plank = MakeItem("Plank", 5);
            var crafted = new List<string>();
            var analytics = new AnalyticsManager();
            var manufacture = new Manufacture("Workbench", analytics, (uid, count) => crafted.Add(uid + ":" + count))
            {
                Recipe = new StationRecipe
                {
                    Consume = new[] { Need(wood, 2), Need(rope, 1) },
                    Result = new[] { Need(plank, 1) },
                    Duration = 10
                },
                Input = new[] { Holding(wood, 7), Holding(rope, 10) },
                Output = new[] { new Cell() },
                Progress = new LongEntry("Progress")
            };

            // 25 s make two batches and leave 5 s of progress.
            manufacture.Execute(25);
            // Two batches use 2 × 2 of the 7 wood and 2 × 1 of the 10 rope, leaving 3 and 8 and
            // making 2 planks.
            Assert.Equal(3, manufacture.Input[0].Quantity);
            Assert.Equal(8, manufacture.Input[1].Quantity);
            Assert.Equal(2, manufacture.Output[0].Quantity);
            Assert.Equal(5, manufacture.Progress.Value);

            // Wood for one more batch only: production stops at the input limit.
            manufacture.Execute(30);
            // 30 s plus the carried 5 would fit three batches, but the 3 wood cover only one. Wood
            // drops to 1, planks reach 3, and progress resets to 0 once production stops.
            Assert.Equal(1, manufacture.Input[0].Quantity);
            Assert.Equal(3, manufacture.Output[0].Quantity);
            Assert.Equal(0, manufacture.Progress.Value);

            // Too little wood: nothing runs and the time is handed back.
            Assert.Equal(10, manufacture.Execute(10));
            // The 1 wood left is less than the 2 a batch needs, so no step can run.
            Assert.Equal(-1, manufacture.CalculateSteps());
            // The craft callback fired once for each Execute that made something, with that run's
            // batch count, and analytics got one event per run.
            Assert.Equal(new[] { "Plank:2", "Plank:1" }, crafted);
            Assert.Equal(2, analytics.Sent.Count);
        }

        [Fact]
        public void CollectorAddsOneAmountPerPick()
        {
            var plastic = MakeItem("Plastic", 20);
            var analytics = new AnalyticsManager();
            var collector = new Collector("Net", analytics)
            {
                Recipe = new StationRecipe { Result = new[] { Need(plastic, 2) }, Duration = 10 },
                Output = new[] { new Cell() },
                Progress = new LongEntry("Progress")
            };

            collector.Execute(25);

            // 25 s make two picks of 2 plastic, so 4 in all. The first analytics event records the
            // per-pick amount, "2".
            Assert.Equal(4, collector.Output[0].Quantity);
            Assert.Equal("2", analytics.Sent[0].Value["quantity2"]);
        }

        [Fact]
        public void OutputStopsAtStackSize()
        {
            var wood = MakeItem("Wood", 50);
            var plank = MakeItem("Plank", 5);
            var manufacture = new Manufacture("Workbench", new AnalyticsManager(), (uid, count) => { })
            {
                Recipe = new StationRecipe
                {
                    Consume = new[] { Need(wood, 1) },
                    Result = new[] { Need(plank, 2) },
                    Duration = 10
                },
                Input = new[] { Holding(wood, 40) },
                Output = new[] { Holding(plank, 1) },
                Progress = new LongEntry("Progress")
            };

            manufacture.Execute(100);

            // A plank stack of 5 holding 1 takes only two batches of 2 planks. Only 2 of the 40
            // wood are used, and after that no batch fits.
            Assert.Equal(5, manufacture.Output[0].Quantity);
            Assert.Equal(38, manufacture.Input[0].Quantity);
            Assert.Equal(-1, manufacture.CalculateSteps());
        }

        [Fact]
        public void StationsWithoutInputFillTheirStackAndEachNewResultNeedsACellOfItsOwn()
        {
            var leaf = MakeItem("Leaf", 20);
            var plastic = MakeItem("Plastic", 10);
            var wood = MakeItem("Wood", 20);
            var fabric = new Fabric("Garden", new AnalyticsManager())
            {
                Recipe = new StationRecipe { Result = new[] { Need(leaf, 3) }, Duration = 10 },
                Output = new[] { Holding(leaf, 14) },
                Progress = new LongEntry("Progress")
            };
            var collector = new Collector("Net", new AnalyticsManager())
            {
                Recipe = new StationRecipe { Result = new[] { Need(plastic, 2) }, Duration = 10 },
                Output = new[] { Holding(plastic, 7) },
                Progress = new LongEntry("Progress")
            };

            fabric.Execute(100);
            collector.Execute(100);
            // Fabric goes 14 → 17 → 20, and the next 3 would pass the 20 stack. The collector goes
            // 7 → 9, and the next 2 would pass 10. A result is never split to fill a stack.
            Assert.Equal(20, fabric.Output[0].Quantity);
            Assert.Equal(9, collector.Output[0].Quantity);

            var two = new StationRecipe { Consume = new[] { Need(wood, 1) }, Result = new[] { Need(leaf, 1), Need(plastic, 1) }, Duration = 10 };
            var manufacture = new Manufacture("Workbench", new AnalyticsManager(), (uid, count) => { })
            {
                Recipe = two, Input = new[] { Holding(wood, 5) }, Output = new[] { new Cell() }, Progress = new LongEntry("Progress")
            };
            fabric.Recipe = collector.Recipe = two;
            fabric.Output = new[] { new Cell() };
            collector.Output = new[] { new Cell() };
            // The recipe has two results but every station has only one output cell, so each
            // station returns -1.
            Assert.Equal(-1, manufacture.CalculateSteps());
            Assert.Equal(-1, fabric.CalculateSteps());
            Assert.Equal(-1, collector.CalculateSteps());
            // Execute then hands back all 30 s, leaves the 5 wood untouched and makes nothing.
            Assert.Equal(30, manufacture.Execute(30));
            Assert.Equal(5, manufacture.Input[0].Quantity);
            Assert.True(manufacture.Output[0].IsEmpty());
        }
    }
}
