/*
 * Attribute placed on a control class, as many times as needed, that records the full manifest
 * name of an embedded CSS resource together with a load order. The name is either given in full or
 * built from a type's namespace and a relative resource name.
 */
using System;

namespace Obout.Ajax.UI
{
    /// <summary>
    /// Describes a static CSS resource that is needed by the control.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Specifying resources that the control need are described declaratively by associating instances of
    /// <see cref="ClientCssResourceAttribute"/> to the control class.
    /// </para>
    /// <para>
    /// All CSS resource must be embedded in the main assembly. Only resources embedded as an assembly resource in
    /// the main assembly will be served and accessed securely via Web.axd.
    /// </para>
    /// <para>
    /// All CSS resources for controls implementing <see cref="IScriptControl"/> are loaded automatically by the
    /// <see cref="ScriptManager"/> when using the <see cref="ScriptManager.RegisterScriptDescriptors"/> method. 
    /// </para>
    /// </remarks>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ClientCssResourceAttribute : Attribute
    {
        private string _resourcePath;
        /// <summary>
        /// Defaults to 0; this class only stores and returns it.
        /// </summary>
        private int _loadOrder;

        /// <summary>
        /// Initializes an instance of <see cref="ClientCssResourceAttribute"/> with base type and the name
        /// of the css resource.
        /// </summary>
        /// <param name="baseType">The base type that the resource belongs to. The full resource path is thereafter
        /// calculated using the namespace pieces of the basetype and the resource name.</param>
        /// <param name="resourceName">Specifies the name of the script resource, relative to the namespace of the base type.</param>
        public ClientCssResourceAttribute(Type baseType, string resourceName)
        {
            if (baseType == null) throw new ArgumentNullException("baseType");
            if (resourceName == null) throw new ArgumentNullException("resourceName");

            // Only the part after the last dot is dropped, e.g. A.B.Editor with Styles.editor.css
            // gives A.B.Styles.editor.css, and a nested A.B.Outer+Inner also gives A.B.; a type
            // name without a dot is kept whole as the prefix.
            string baseName = baseType.FullName;
            int lastIndex = baseName.LastIndexOf('.');
            if (lastIndex != -1)
            {
                baseName = baseName.Substring(0, lastIndex); // remove the type name
            }
            _resourcePath = baseName + '.' + resourceName;
        }

        /// <summary>
        /// Initializes an instance of <see cref="ClientCssResourceAttribute"/> with the absolute name of the resource.
        /// </summary>
        /// <param name="fullResourceName">Specifies the full name of the script resource, including namespace.</param>
        public ClientCssResourceAttribute(string fullResourceName)
        {
            // The name is stored as given; no check is made beyond null.
            if (fullResourceName == null) throw new ArgumentNullException("fullResourceName");
            _resourcePath = fullResourceName;
        }

        #region Properties

        public string ResourcePath 
        {
            get 
            {
                return _resourcePath;
            }
        }

        public int LoadOrder
        {
            get
            {
                return _loadOrder;
            }
            set
            {
                _loadOrder = value;
            }
        }
        #endregion
    }
}
