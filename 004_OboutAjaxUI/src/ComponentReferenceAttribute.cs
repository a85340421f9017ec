using System;

namespace Obout.Ajax.UI
{
    /// <summary>
    /// Indicates that the property references a <see cref="Component"/> and that the id of its associated element
    /// should be serialized instead.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ComponentReferenceAttribute : Attribute
    {
        /// <summary>
        /// Initializes an instance of <see cref="ComponentReferenceAttribute"/>.
        /// </summary>
        public ComponentReferenceAttribute()
        {
        }
    }
}
