using UnityEngine;

namespace Acme.Gui.Interfaces
{
    /// <summary>A layer of the HUD, known by its Uid, that is put under a parent and taken away.</summary>
    public interface IHud
    {
        string Uid { get; }

        void Attach(Transform parent);

        void Detach();
    }
}
