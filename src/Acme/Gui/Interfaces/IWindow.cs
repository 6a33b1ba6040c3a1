using UnityEngine;

namespace Acme.Gui.Interfaces
{
    /// <summary>
    /// A window the WindowsController opens (Attach, Listen) and closes (Unlisten, Detach).
    /// </summary>
    public interface IWindow
    {
        string Uid { get; }

        void Attach(Transform parent);

        void Detach();

        void Listen();

        void Unlisten();
    }

    /// <summary>A window that takes the parameter it is opened with, before Listen.</summary>
    public interface IWindow<TParam> : IWindow
    {
        void SetParam(TParam param);
    }
}
