/*
 * Runs a station that produces items without consuming any input. Execute adds a time delta to the
 * shared Progress entry and asks CalculateSteps how many whole batches the output cells can still
 * hold. It then produces up to that many batches. Each batch adds one randomly chosen result,
 * merged into a cell already holding that item or else into the first empty cell, and the whole
 * run is reported as one analytics event. OnCollect puts collected items into the same output
 * cells. Recipe, Output and Progress must be set before Execute or CalculateSteps is called.
 */
using System;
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
    public class Collector : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analitics;

        private readonly System.Random _random;

        private int _oldAmount;

        public Collector(string name, AnalyticsManager analitics)
        {
            _name = name;
            _analitics = analitics;
            _random = new System.Random();
        }
        
        #region IManufacture

        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        public long Estimaged => Duration - Progress.Value;
        /// <summary>
        /// With no recipe Duration is 0, and the double division gives NaN or infinity instead of
        /// throwing.
        /// </summary>
        public float Percentage => (float) (Progress.Value / (double) Duration);
        public int Duration => Recipe == null ? 0 : Recipe.Duration;
        public void OnCollect(Item item, int count)
        {
            var cell = GetOutputOrEmpty(item.Uid.Uid);
            // When no cell holds this item and none is empty, the items are dropped without any
            // error.
            if (cell == null)
            {
                return;
            }
            // A zero-quantity cell receives the item and count through Put; a cell that already
            // has a stack only has its count raised.
            if (cell.Quantity == 0)
            {
                cell.Put(item, count);
            }
            else
            {
                cell.SafeAdd(count);
            }
        }
        public int Execute(int delta)
        {
            var steps = CalculateSteps();
            // When CalculateSteps returns -1, at least one result has no room, so Progress does
            // not advance and the whole delta is returned.
            if (steps > -1)
            {
                // The cast applies to the sum before dividing, giving the whole batches the
                // accumulated time covers.
                var need = (int)(delta + Progress.Value) / Recipe.Duration;
                // Example: Duration 10, Progress 4, delta 100, room for 3 batches: need is 10, so
                // only 3 batches are made, Progress resets to 0 and 3*10-4 = 26 is returned.
                if (need >= steps)
                {
                    Produce(steps);
                    var used = steps * Recipe.Duration - (int)Progress.Value;
                    Progress.Value = 0;
                    return used;
                }

                // Example: Duration 10, Progress 4, delta 25, room for 5: need is 2, so two
                // batches are made, Progress becomes 29 % 20 = 9 and 20-9 = 11 is returned.
                if (need > 0)
                {
                    Produce(need);
                    Progress.Value = (delta + Progress.Value) % (need * Recipe.Duration);
                    return need * Recipe.Duration - (int) Progress.Value;
                }

                // Less than one batch of time has built up, so it is only added to Progress.
                Progress.Value += delta;
            }

            return delta;
        }

        private void Produce(int count)
        {
            SetOutput(count);
        }
        
        /// <summary>
        /// Returns -1 when any result has no room for one more batch; otherwise returns the
        /// smallest per-result room in whole batches of that result's Amount.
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
                // One result whose stack cannot take another Amount blocks the whole station.
                if (output.Quantity + ingredient.Amount > ingredient.Item.StackSize)
                {
                    return -1;
                }
                var outSpace = ingredient.Item.StackSize - output.Quantity;
                // Example: StackSize 50, Quantity 20, Amount 7 gives 30 / 7 = 4 batches for this
                // result.
                steps[i] = outSpace / ingredient.Amount;
            }
            // Taking the minimum means any mix of random picks, even all of them on one result,
            // stays within each stack size for this many batches.
            return steps.Min();
        }
        public void Reset()
        {
            // Clears only batch progress; items already in the outputs stay.
            Progress.Value = 0;
        }
        public bool RecipeIsActual()
        {
            // A collector has no inputs to check, so a set recipe is enough.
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

            for (var c = 0; c < count; c++)
            {
                // The upper bound of Next is exclusive, so every index of Result can be picked,
                // and each pick is independent of the others.
                var rnd = _random.Next(0, Recipe.Result.Length);
               
                var ingredient = Recipe.Result[rnd];
                
                var output = GetOutputOrEmpty(ingredient.Thing.Uid);

                // Each pick adds one Amount, so count picks add count batches.
                var quan = ingredient.Amount;
                
                if (output.IsEmpty())
                {
                    output.Set(ingredient.Item, quan, 0);
                }
                else
                {
                    output.Add(quan);
                }

                // One item/quantity key pair is added for each pick, numbered from 1, so repeated
                // picks of one result appear as separate entries.
                dic.Add("item" + th, ingredient.Item.Uid.Uid);
                dic.Add("quantity" + th++, quan.ToString());
            }
            
            _analitics.Event("game.craft.item.station", dic);
        }
        /// <summary>
        /// Has no empty-cell fallback, so null means no stack of this uid exists.
        /// </summary>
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
            // Prefers a non-empty cell already holding this uid, and falls back to the first empty
            // cell only when no such cell exists.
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
                m = Output.FirstOrDefault(f => f.IsEmpty());
            }
            // Null when the output has neither a matching stack nor an empty cell.
            return m;
        }
    }
}
