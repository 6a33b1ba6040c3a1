/*
 * Runs a station that produces every result of its recipe on a timer, without consuming any input.
 * Execute adds the time delta to Progress and caps finished batches at what CalculateSteps says
 * the output can hold. It then calls SetOutput once with that count. SetOutput adds count times
 * each result's Amount to that result's matching or first empty cell and sends one analytics event
 * for the run. Recipe, Output and Progress must be assigned before Execute.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;
using Things.Models;
using UnityEngine;
using Item = Things.Models.Item;

namespace Manufactures
{
    public class Fabric : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analitics;

        private int _oldAmount;
        
        public Fabric(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
        }
        
        #region IManufacture

        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        public long Estimaged => Duration - Progress.Value;
        /// <summary>
        /// Without a recipe Duration is 0, and this double division gives NaN or infinity.
        /// </summary>
        public float Percentage => (float) (Progress.Value / (double) Duration);
        public int Duration => Recipe == null ? 0 : Recipe.Duration;
        public int Execute(int delta)
        {
            var steps = CalculateSteps();
            // A value of -1 stops all production: Progress is left as it is and the full delta is
            // returned.
            if (steps > -1)
            {
                var need = (int)(delta + Progress.Value) / Recipe.Duration;
                // When the time covers more batches than fit, only the fitting batches are made
                // and Progress restarts at 0, so the extra time is not carried over.
                if (need >= steps)
                {
                    Produce(steps);
                    var used = steps * Recipe.Duration - (int)Progress.Value;
                    Progress.Value = 0;
                    return used;
                }
                
                // Example: Duration 8, Progress 3, delta 14 with room for 4: need is 17 / 8 = 2,
                // so two batches are made, Progress becomes 17 % 16 = 1 and 16 - 1 = 15 is
                // returned.
                if (need > 0)
                {
                    Produce(need);
                    // Because need is the whole quotient, the remainder modulo need*Duration
                    // equals the remainder modulo Duration.
                    Progress.Value = (delta + Progress.Value) % (need * Recipe.Duration);
                    return need * Recipe.Duration - (int) Progress.Value;
                }

                Progress.Value += delta;
            }

            return delta;
        }

        private void Produce(int count)
        {
            SetOutput(count);
        }
        
        /// <summary>
        /// Returns -1 if any result cannot take one more Amount; otherwise returns the minimum over
        /// results of the whole Amounts the free stack space holds.
        /// </summary>
        public int CalculateSteps()
        {
            var steps = new int[Recipe.Result.Length];
            var empty = 0;
            for (var i = 0; i < Recipe.Result.Length; i++)
            {
                var ingredient = Recipe.Result[i];
                var output = GetOutputOrEmpty(ingredient.Thing.Uid);
                // Each result without a stack of its own needs an empty cell of its own.
                if (output == null || output.IsEmpty() && ++empty > Output.Count(f => f.IsEmpty()))
                {
                    return -1;
                }
                if (output.Quantity + ingredient.Amount > ingredient.Item.StackSize)
                {
                    return -1;
                }
                var outSpace = ingredient.Item.StackSize - output.Quantity;
                // Every result is produced in every batch, so the fullest output limits the whole
                // recipe through the minimum below.
                steps[i] = outSpace / ingredient.Amount;
            }
            return steps.Min();
        }
        public void Reset()
        {
            Progress.Value = 0;
        }
        public bool RecipeIsActual()
        {
            return Recipe != null;
        }
        #endregion
        private void SetOutput(int count)
        {
            if (count < 1)
            {
                return;
            }
            var dic = new Dictionary<string, object>()
            {
                {"name", _name}
            };

            var th = 1;
            
            foreach (var ingredient in Recipe.Result)
            {
                var output = GetOutputOrEmpty(ingredient.Thing.Uid);

                // Example: 3 batches of a result with Amount 2 add 6 items to its cell in one
                // step.
                var quan = count * ingredient.Amount;
                
                // An empty cell is set to the item with the full quantity; an existing stack only
                // grows.
                if (output.IsEmpty())
                {
                    output.Set(ingredient.Item, quan, 0);
                }
                else
                {
                    output.Add(quan);
                }

                // Keys run item1/quantity1, item2/quantity2 and so on, in Result order.
                dic.Add("item" + th, ingredient.Item.Uid.Uid);
                dic.Add("quantity" + th++, quan.ToString());
            }
            
            _analitics.Event("game.craft.item.station", dic);
        }
        private Cell GetOutput(string uid)
        {
            return Output.FirstOrDefault(f =>
            {
                if(f.IsEmpty())
                {
                    return false;
                }

                return f.Thing.Uid.Uid == uid;
            });
        }
        private Cell GetOutputOrEmpty(string uid)
        {
            var m = Output.FirstOrDefault(f =>
            {
                if(f.IsEmpty())
                {
                    return false;
                }

                return f.Thing.Uid.Uid == uid;
            });
            if (m == null)
            {
                // Null when the output has neither a matching stack nor an empty cell.
                m = Output.FirstOrDefault(f => f.IsEmpty());
            }
            return m;
        }
    }
}
