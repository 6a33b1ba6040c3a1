namespace Spreadsheets.Stepables
{
    /// <summary>Stepped each frame while not paused.</summary>
    public interface IStepable
    {
        bool IsPaused { get; }

        void Step();
    }
}
