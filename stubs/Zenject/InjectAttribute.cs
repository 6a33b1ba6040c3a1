// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System;

namespace Zenject
{
    /// <summary>Marks a field, property or method for injection.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }
}
