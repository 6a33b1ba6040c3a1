namespace Extentons.NativeBridge
{
    /// <summary>Calls a method of the native side by name.</summary>
    public interface INativeBridge
    {
        void Invoke(string method, params object[] args);
    }
}
