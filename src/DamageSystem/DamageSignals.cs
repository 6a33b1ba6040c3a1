using UnityEngine;
using Zenject;

namespace DamageSystem
{
    /// <summary>
    /// Raised when an enemy hits the player: the enemy's uid and the damage.
    /// </summary>
    public class Damage : Signal<string, int, Damage>
    {
    }

    /// <summary>
    /// Same hit as Damage, with the position of the enemy that hit.
    /// </summary>
    public class DamageWithPosition : Signal<string, int, Vector3, DamageWithPosition>
    {
    }
}
