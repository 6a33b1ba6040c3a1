namespace Spreadsheets.Stepables
{
    /// <summary>Stepped each frame after the others, while not paused.</summary>
    public interface ILateStepable
    {
        bool IsPaused { get; }

        void LateStep();
    }
}
