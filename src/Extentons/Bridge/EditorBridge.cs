using Extentons.NativeBridge;
using UnityEngine;

namespace Extentons.Bridge
{
    /// <summary>Native bridge stand-in: logs each call with its arguments.</summary>
    public class EditorBridge : INativeBridge
    {
        public void Invoke(string method, params object[] args)
        {
            Debug.Log("[EditorBridge] " + method + "(" + string.Join(", ", args) + ")");
        }
    }
}
