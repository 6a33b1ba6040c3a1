// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System;

namespace Zenject
{
    /// <summary>Raised for a failed resolve, a circular constructor dependency or a misuse of a signal.</summary>
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
