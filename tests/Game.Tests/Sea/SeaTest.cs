using System.Linq;
using DefaultNamespace.Survival.Islands;
using Survival.Signals;
using UnityEngine;

namespace Game.Tests.Sea
{
    /// <summary>
    /// Scene tests at sea: the tutorial walked to its end (the end quest finishes on its own),
    /// which places the start islands.
    /// </summary>
    public abstract class SeaTest : SceneTest
    {
        private static readonly string[] Steps =
            { "Look", "HookDrop", "HookPull", "IslandReached", "ZombieKilled", "BoxesFound", "RaftReached" };

        protected IslandsGenerator Islands => Get<IslandsGenerator>();

        protected void StartAfterTutorial()
        {
            StartScene();
            Done(Steps);
            Engine.Step();
        }

        protected void Done(params string[] steps)
        {
            foreach (var step in steps)
            {
                Get<TutorialStepDone>().Fire(step);
            }
        }

        protected IslandManager Island(int i)
        {
            return Islands.IslandManagers[i];
        }

        protected string[] Ids()
        {
            return Islands.IslandManagers.Select(m => m.GetModel().id).ToArray();
        }

        /// <summary>Moves the player by a character controller move (triggers see it).</summary>
        protected void MovePlayerTo(Vector3 position)
        {
            Player.GetComponent<CharacterController>().Move(position - Player.position);
        }
    }
}
