/*
 * Attributes that describe a script control to the base classes: its client component type and
 * script resources, the scripts of other types it needs, and which of its properties, events and
 * methods the client side sees.
 */
using System;

namespace Obout.Ajax.UI
{
    /// <summary>
    /// Names the client component type (null for a script holder) and an embedded script resource of the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ClientScriptResourceAttribute : Attribute
    {
        public ClientScriptResourceAttribute(string componentType, string resourcePath)
        {
            ComponentType = componentType;
            ResourcePath = resourcePath;
        }

        public string ComponentType { get; private set; }
        public string ResourcePath { get; private set; }
    }

    /// <summary>
    /// The scripts of the given type load before the scripts of this class, lower LoadOrder first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequiredScriptAttribute : Attribute
    {
        public RequiredScriptAttribute(Type requiredType) : this(requiredType, 0)
        {
        }

        public RequiredScriptAttribute(Type requiredType, int loadOrder)
        {
            RequiredType = requiredType;
            LoadOrder = loadOrder;
        }

        public Type RequiredType { get; private set; }
        public int LoadOrder { get; private set; }
    }

    /// <summary>
    /// The property goes to the client component when it differs from its default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlPropertyAttribute : Attribute
    {
    }

    /// <summary>
    /// The property names a client function that handles the client event of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlEventAttribute : Attribute
    {
    }

    /// <summary>
    /// The method can be called from the client component through a callback.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExtenderControlMethodAttribute : Attribute
    {
        public ExtenderControlMethodAttribute(bool isScriptMethod)
        {
            IsScriptMethod = isScriptMethod;
        }

        public bool IsScriptMethod { get; private set; }
    }
}
