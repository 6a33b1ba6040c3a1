using Zenject;

namespace InteractableInterface.Signals
{
    /// <summary>The visible interactable widgets changed; whoever walks the interface tree looks again.</summary>
    public class UpdateInterfaceTree : Signal<UpdateInterfaceTree> { }
}
