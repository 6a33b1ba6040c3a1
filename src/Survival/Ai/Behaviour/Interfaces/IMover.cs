using UnityEngine;

namespace Survival.Ai.Behaviour.Interfaces
{
    /// <summary>Moves an enemy to a point (Mover).</summary>
    public interface IMover
    {
        void Initialize(IMoveController controller, float speed);

        Vector3 Point { set; }

        bool Pause { set; }
    }
}
