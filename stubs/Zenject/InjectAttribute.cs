// Small replacement written for this project for the Zenject DI framework (no code copied from it).
using System;

namespace Zenject
{
    /// <summary>Marks a field, property, method or constructor for injection.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
        /// <summary>When true a missing binding leaves the member at its default instead of throwing.</summary>
        public bool Optional { get; set; }

        /// <summary>Accepted for source compatibility; identifiers are not used by this container.</summary>
        public object Id { get; set; }
    }
}
