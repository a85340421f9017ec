/*
 * Attribute for a property that holds a client-side name to use in place of the camel-cased
 * property name. The parameterless form carries no name and counts as the default instance.
 */
using System;

namespace Obout.Ajax.UI
{
    /// <summary>
    /// Describes an alternative client name for a property of a <see cref="IScriptControl"/> that cannot
    /// be contained in the normal .NET property name.
    /// </summary>
    /// <remarks>
    /// If this attribute is not present, the camel-cased name of the property will be used.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ClientPropertyNameAttribute : Attribute
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// Initializes an instance of <see cref="ClientPropertyNameAttribute"/> with the default values.
        /// </summary>
        public ClientPropertyNameAttribute()
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="ClientPropertyNameAttribute"/> with the property name.
        /// </summary>
        public ClientPropertyNameAttribute(string propertyName)
        {
            _propertyName = propertyName;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <value>Name of the property.</value>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the default attribute.
        /// </summary>
        /// <returns>
        /// true if this instance is the default attribute for the class; otherwise, false.
        /// </returns>
        public override bool IsDefaultAttribute()
        {
            // A null name from the parameterless constructor and an empty name both count as
            // default, so such an attribute supplies no alternative client name.
            return String.IsNullOrEmpty(PropertyName);
        }
    }
}
