using Survival.Components;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Zenject signal raised with a drop container the player takes (by the activity, a click or
    /// its marker).
    /// </summary>
    public class OnPickupDropContainer : Signal<DropContainerComponent, OnPickupDropContainer>
    {
    }
}
