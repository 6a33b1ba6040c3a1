/*
 * Base for weapon activities. It adds a field-injected weapon database, and GetWeapon returns the
 * Clone() of the model stored for a uid.
 */
using Other;
using Survival.Models;
using Survival.ScriptableObjects;
using Survival.Weapon.Models;
using Zenject;

namespace Survival.Activities
{
    public class Weapon : AudioActivity
    {

        [Inject] private WeaponModels _weaponsDB;

        protected Weapon(ArmsData armsData, AudioPlayer audioPlayer) : base(armsData, audioPlayer)
        {
        }
        
        
        protected WeaponModel GetWeapon(string uid)
        {
            return _weaponsDB.Get(uid).Clone();
        }
    }
}
