/*
 * Tracks fuel for a heated station. Input holds fuel items, Callories holds the calories left over
 * from fuel already burnt, and Amount is their total. Consume draws a delta of calories. It takes
 * them from the leftover first, and otherwise works out the remaining item count again from the
 * total. It returns the calories it drew.
 */
using Containers.Models;
using Survival.Models;
using Things.Models;
using Things.Models.Components;
using UnityEngine;

namespace Manufactures
{
    public class Heat
    {
        public LongEntry CalloriesOld;
        public LongEntry Callories;
        public Cell Input;

        /// <summary>
        /// Example: 3 items with Calorific 10 and 4 left over give 34.
        /// </summary>
        public int Amount => Input.Quantity * Calorific + (int)Callories.Value;

        public float Percentage
        {
            get
            {
                var c = Calorific;
                // The share of one item's calories still left over; 0 when there is no fuel.
                return c == 0 ? 0 : (float)Callories.Value / c;
            }
        }

        /// <summary>
        /// The fuel value of the item in Input, 0 when it is empty.
        /// </summary>
        public int Calorific => Input.IsEmpty() ? 0 : Input.Thing.Calorific;

        public int Consume(int delta)
        {
            // The leftover alone covers delta, so no fuel item is touched.
            if (Callories.Value > delta)
            {
                Callories.Value -= delta;
                return delta;
            }

            // With no fuel item, only the leftover can be given, and that is no more than delta.
            if (Calorific == 0)
            {
                var calories = (int)Callories.Value;
                Callories.Value = 0;
                return calories;
            }
            
            var amount = Amount;

            // Example: Calorific 10, 3 items, leftover 4, delta 15: amount is 34, ost is 19, Input
            // becomes 1 item and the leftover becomes 19 % 10 = 9.
            if (amount > delta)
            {
                var ost = amount - delta;
                var divider = Mathf.Max(Calorific, 1);
                if (ost >= Calorific)
                {
                    Input.Set(Input.Thing, ost / Calorific, 0);
                    if (Input.Quantity == 0)
                    {
                        Input.Reset();
                    }
                }
                else
                {
                    Input.Reset();
                }
                Callories.Value = ost % divider;
                return delta;
            }
            
            // The total fuel does not exceed delta, so Input and the leftover are emptied and
            // delta is still returned.
            Input.Reset();
            Callories.Value = 0;

            return delta;
        }
    }
}
