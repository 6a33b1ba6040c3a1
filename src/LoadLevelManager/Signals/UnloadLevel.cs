using Zenject;

namespace LoadLevelManager.Signals
{
    /// <summary>
    /// Zenject signal raised just before the current scene is left.
    /// </summary>
    public class UnloadLevel : Signal<UnloadLevel>
    {
    }
}
