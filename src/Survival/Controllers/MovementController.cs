using Survival.Views;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// Tells where the player is: the position of the player's Movement, and whether the player
    /// stands on an island (set by the island scene on arrival and on the way back).
    /// </summary>
    public class MovementController
    {
        private readonly Movement _movement;
        private bool _onIsland;

        public MovementController(Movement movement)
        {
            _movement = movement;
        }

        public Vector3 GetPosition()
        {
            return _movement.transform.position;
        }

        public bool IsOnIsland()
        {
            return _onIsland;
        }

        public void SetOnIsland(bool onIsland)
        {
            _onIsland = onIsland;
        }
    }
}
