using System.Collections.Generic;

namespace Survival.Weapon.Models
{
    /// <summary>
    /// The weapons data: one WeaponModel per weapon item.
    /// </summary>
    public class WeaponModels
    {
        public List<WeaponModel> Models = new List<WeaponModel>();

        /// <summary>
        /// Returns null for an item that is no weapon.
        /// </summary>
        public WeaponModel Get(string uid)
        {
            return Models.Find(m => m.Uid == uid);
        }
    }
}
