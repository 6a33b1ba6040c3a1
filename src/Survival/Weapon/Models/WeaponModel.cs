using System;

namespace Survival.Weapon.Models
{
    /// <summary>
    /// Combat values of a weapon (by the item uid): reach, damage range and seconds between hits.
    /// </summary>
    [Serializable]
    public class WeaponModel
    {
        public string Uid;
        public float Range;
        public float MinDamage;
        public float MaxDamage;
        public float TimeForAttack;

        public WeaponModel Clone()
        {
            return (WeaponModel)MemberwiseClone();
        }
    }
}
