using UnityEngine;

namespace DamageSystem.Interfaces
{
    /// <summary>
    /// Something that can be hit: ViewDamage is the point the player turns to.
    /// </summary>
    public interface IDamageView
    {
        Transform ViewDamage { get; }
    }
}
