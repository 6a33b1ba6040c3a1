/*
 * Runs a crafting station that turns input items into results on a timer. Execute adds the time
 * delta to Progress and makes as many whole batches as both the inputs and the output cells allow,
 * as found by CalculateSteps. Each run removes count times every Consume Amount from the matching
 * input cell. It then adds count times every Result Amount to a matching or first empty output
 * cell, calls onCraft for each result and sends one analytics event. Recipe, Input, Output and
 * Progress must be set before Execute.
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
    public class Manufacture : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analitics;
        /// <summary>
        /// Called with the result item's uid and the quantity added, once for each result in each
        /// produced run.
        /// </summary>
        private readonly Action<string, int> _onCraft;
        private int _oldAmount;

        public Manufacture(string name, AnalyticsManager analitics, Action<string, int> onCraft)
        {
            _name = name;
            _analitics = analitics;
            _onCraft = onCraft;
        }
        
        #region IManufacture
        public long Estimaged => Duration - Progress.Value;
        /// <summary>
        /// Without a recipe Duration is 0, and this double division gives NaN or infinity.
        /// </summary>
        public float Percentage => (float) (Progress.Value / (double) Duration);
        public int Duration => Recipe == null ? 0 : Recipe.Duration;
        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }

        /// <summary>
        /// True when every Consume ingredient has an input cell of its uid with at least its
        /// Amount; only the first matching cell is counted.
        /// </summary>
        private bool IsInputActual
        {
            get
            {
                foreach (var ingredient in Recipe.Consume)
                {
                    var input = GetInput(ingredient.Thing.Uid);
                    if (input == null)
                    {
                        return false;
                    }
                    if (input.Quantity < ingredient.Amount)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Results without an existing stack pass; only existing stacks are checked for room for
        /// one more Amount.
        /// </summary>
        private bool IsOtputFit
        {
            get
            {
                foreach (var ingredient in Recipe.Result)
                {
                    var output = GetOutput(ingredient.Thing.Uid);
                    if (output != null && output.Quantity + ingredient.Amount > ingredient.Item.StackSize)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        
        public int Execute(int delta)
        {
            var steps = CalculateSteps();
            // -1 means the inputs or outputs cannot cover one batch, so Progress stays and the
            // whole delta is returned.
            if (steps > -1)
            {
                var need = (int)(delta + Progress.Value) / Recipe.Duration;
                // Example: Duration 5, Progress 2, delta 30, steps 2: need is 6, so 2 batches are
                // made, 2*5-2 = 8 is returned and Progress is reset to 0.
                if (need >= steps)
                {
                    Produce(steps);
                    var used = steps * Recipe.Duration - (int)Progress.Value;
                    Progress.Value = 0;
                    return used;
                }
                
                if (need > 0)
                {
                    Produce(need);
                    // need is the whole quotient, so this remainder equals the remainder modulo
                    // Duration.
                    Progress.Value = (delta + Progress.Value) % (need * Recipe.Duration);
                    return need * Recipe.Duration - (int) Progress.Value;
                }

                Progress.Value += delta;
            }

            return delta;
        }

        private void Produce(int count)
        {
            // Inputs are taken before results are added, and both are scaled by the same count.
            RemoveInput(count);
            SetOutput(count);
        }

        private bool IsActual()
        {
            return IsInputActual && IsOtputFit;
        }

        public int CalculateSteps()
        {
            var inputSteps = new int[Recipe.Consume.Length];
            var outputSteps = new List<int>();
            for (var i = 0; i < Recipe.Consume.Length; i++)
            {
                var ingredient = Recipe.Consume[i];
                
                var input = GetInput(ingredient.Thing.Uid);
                
                if (input == null)
                {
                    return -1;
                }

                if (input.Quantity < ingredient.Amount)
                {
                    return -1;
                }

                // Example: 7 of an ingredient with Amount 2 allows 3 batches.
                inputSteps[i] = input.Quantity / ingredient.Amount;
            }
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
                foreach (var inputStep in inputSteps)
                {
                    // Example: StackSize 20, Quantity 18, Amount 1 gives space 2 and spaceSteps 2;
                    // with 3 input batches, min(1*3, 2) = 2 is added.
                    var spaceSteps = outSpace / ingredient.Amount;
                    outputSteps.Add(Mathf.Min(ingredient.Amount * inputStep, spaceSteps));
                }
            }
            // Uses the tighter of the input and output limits: with the numbers above, min(3, 2) =
            // 2 batches.
            return Mathf.Min(inputSteps.Min(), outputSteps.Min());
        }
        
        public void Reset()
        {
            Progress.Value = 0;
        }
        
        public bool RecipeIsActual()
        {
            // Recipe is checked first so that short-circuit && keeps IsInputActual from reading
            // Consume of a null recipe.
            return Recipe != null && IsInputActual;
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

                var quan = count * ingredient.Amount;
                
                if (output.IsEmpty())
                {
                    output.Set(ingredient.Item, quan, 0);
                }
                else
                {
                    output.Add(quan);
                }

                dic.Add("item" + th, ingredient.Item.Uid.Uid);
                dic.Add("quantity" + th++, quan.ToString());
                // Runs once per result, before the single analytics event is sent.
                _onCraft.Invoke(ingredient.Item.Uid.Uid, quan); 
            }
            
            _analitics.Event("game.craft.item.station", dic);
        }
        
        private void RemoveInput(int count)
        {
            foreach (var ingredient in Recipe.Consume)
            {
                var input = GetInput(ingredient.Thing.Uid);
                if (input == null)
                {
                    // An ingredient with no cell is skipped; in Execute, CalculateSteps has
                    // already returned -1 in that case before Produce could run.
                    continue;
                }

                // Removes from the first matching cell only, the same cell GetInput counted in
                // CalculateSteps.
                input.Remove(count * ingredient.Amount);
            }
        }
        
        private Cell GetInput(string uid)
        {
            // Returns the first non-empty input cell holding this uid, or null.
            return Input.FirstOrDefault(f =>
            {
                if(f.IsEmpty())
                {
                    return false;
                }

                return f.Thing.Uid.Uid == uid;
            });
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
                // Falls back to the first empty cell; null when the output has neither a matching
                // stack nor an empty cell.
                m = Output.FirstOrDefault(f => f.IsEmpty());
            }
            
            return m;
        }
    }
}
