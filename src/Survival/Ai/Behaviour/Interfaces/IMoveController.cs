namespace Survival.Ai.Behaviour.Interfaces
{
    /// <summary>Told by the Mover each frame and when it starts or stops moving.</summary>
    public interface IMoveController
    {
        void CheckMoveActity();

        bool InMove { set; }
    }
}
