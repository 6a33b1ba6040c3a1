// Small replacement written for this project for the Zenject DI framework (no code copied from it).
namespace Zenject
{
    /// <summary>Called once by the SceneContext after every binding was resolved and the scene injected.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>Called by the SceneContext every frame in Update.</summary>
    public interface ITickable
    {
        void Tick();
    }
}
