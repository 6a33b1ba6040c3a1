using UnityEngine;

namespace Survival.Ai.Behaviour.Interfaces
{
    /// <summary>Takes the point the Persecutor wants the enemy to go to.</summary>
    public interface INavigatorController
    {
        Vector3 Point { set; }
    }
}
