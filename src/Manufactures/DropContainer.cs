/*
 * Holds the IManufacture data as plain auto-properties, with no production logic in this part of
 * the partial class.
 */
using Containers.Models;
using Survival.Models;
using Things.Models;

namespace Manufactures
{
    public partial class DropContainer : IManufacture
    {
        public DropContainer()
        {
            
        }
        
        #region IManufacture

        public StationRecipe Recipe { get; set; }
        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }
        public LongEntry Progress { get; set; }
        /// <summary>
        /// Estimaged, Percentage and Duration can only be set from inside the class, and they stay
        /// 0 until then.
        /// </summary>
        public long Estimaged { get; private set; }
        public float Percentage { get; private set; }
        public int Duration { get; private set; }

        #endregion
    }
}
