using Construct;
using Construct.Model;
using DefaultNamespace.Survival.Islands;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Popup that offers the way back to the raft from far out: its OK puts the player on a free
    /// raft section, off the island (kept for another trip), shows the island markers again and
    /// reports the step RaftReached.
    /// </summary>
    public class BackToRaftPopupManager : Popup<object>
    {
        [Inject] private Builder _builder;
        [Inject] private Movement _movement;
        [Inject] private MovementController _movementController;
        [Inject] private IslandsGenerator _islands;
        [Inject] private TutorialStepDone _stepDone;

        protected override string Text()
        {
            return Localization.Get("BackToRaft");
        }

        protected override void Ok()
        {
            _movement.transform.position = _builder.GetFreeSectionAir(Air.Ground, Air.Center) + Vector3.up;
            _movementController.SetOnIsland(false);
            Object.FindObjectOfType<ExitFromScene>().Enabled(false);
            _islands.ShowMarkers(true);
            _stepDone.Fire("RaftReached");
        }
    }
}
