using System;

namespace Acme.Interfaces
{
    /// <summary>An on-screen input that reports two axes to its listener.</summary>
    public interface IJoypad
    {
        void Listen(Action<float> X, Action<float> Y);

        void Unlisten();

        /// <summary>Ends the current input and reports zero on both axes.</summary>
        void StopMove();
    }
}
