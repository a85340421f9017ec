/*
 * Hides a fixed set of inherited properties of the editor's edit panel, toolbar, context menu and
 * quick-formatting controls from the designer's property grid and from IntelliSense, but only on
 * instances whose owner field is set. Each control type has a provider that wraps the default
 * TypeDescriptor provider for that type. When asked about a concrete instance, the provider
 * returns a descriptor whose GetProperties copies the property list and swaps matching entries for
 * copies marked Browsable(false) and EditorBrowsable(Never). Requests that carry no instance get
 * the default descriptor unchanged. DesignPanel renders the iframe edit area, sets its frame
 * attributes at init and hands localized prompt strings to client script through resource lookups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor
{
	/// <summary>
	/// Custom type descriptor to be used with <see cref="InnerEditPanelTypeDescriptionProvider"/>.
	/// </summary>
	public sealed class InnerEditPanelTypeDescriptor : CustomTypeDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InnerEditPanelTypeDescriptor"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="instance">The instance.</param>
		public InnerEditPanelTypeDescriptor(ICustomTypeDescriptor parent, object instance) : base(parent) { }

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			//Get the collection of properties
			PropertyDescriptorCollection propCol = base.GetProperties();

			//Copy the property descriptors so that some of them can be replaced
			PropertyDescriptor[] arrPropMod = new PropertyDescriptor[propCol.Count];
			// Replacements are written into this array, so the result keeps the base list's count
			// and order; hidden properties are swapped in place, never removed.
			propCol.CopyTo(arrPropMod, 0);

			// Every property is visited; most fall through the checks below and keep their
			// original descriptor in the array.
			for (int i = 0; i < arrPropMod.Length; i++)
			{
				//Get the property.
				PropertyDescriptor propDesc = arrPropMod[i];

				//Get the instance of the underlying object whose property is being browsed
				object instForProp = this.GetPropertyOwner(propDesc);

				//If the object is not null and the object is of type EditorEditPanel
				if (null != instForProp && instForProp is EditorEditPanel)
				{
					// Because of the owner check, a standalone panel shows all its properties;
					// only a panel whose owner is set gets the listed ones hidden.
					EditorEditPanel pnlButtonField = (EditorEditPanel)instForProp;
					if (null != pnlButtonField.owner)
					{
						// A listed name leaves the switch with break and goes on to be hidden; any
						// other name hits continue, which moves to the next property and leaves
						// its descriptor as it was. For example, "Visible" is replaced by a hidden
						// copy, while "Width" is not listed here and stays visible.
						switch (propDesc.Name)
						{
							case "ID":
								break;
							case "LinkedToolbars":
								break;
							case "Visible":
								break;
							case "EnableViewState":
								break;
							case "EnableTheming":
								break;
							case "Enabled":
								break;
							case "SkinID":
								break;
							case "PopupHolderID":
								break;
							default:
								continue;
						}

						// CreateProperty builds a descriptor from the original plus these
						// attributes, so the property stays in the returned collection and keeps
						// working; only its visibility in the grid and in IntelliSense changes.
						List<Attribute> propAttrCol = new List<Attribute>();

						//Hide this property from the property browser
						propAttrCol.Add(new BrowsableAttribute(false));
						//Also hide it from Intellisense
						propAttrCol.Add(new EditorBrowsableAttribute(EditorBrowsableState.Never));

						//Use this property descriptor
						arrPropMod[i] = TypeDescriptor.CreateProperty(instForProp.GetType(), propDesc, propAttrCol.ToArray());
					}
				}
			}
            // The collection holds every base property, with the hidden ones present as replaced
            // descriptors.
            return new PropertyDescriptorCollection(arrPropMod);
        }
	}

	/// <summary>
	/// Custom type description provider to be used with HTMLEditor controls.
	/// </summary>
	public sealed class InnerEditPanelTypeDescriptionProvider : TypeDescriptionProvider
	{
		/// <summary>
		/// Contains the the default provider.
		/// </summary>
		private static readonly TypeDescriptionProvider DefaultProvider = TypeDescriptor.GetProvider(typeof(EditorEditPanel));

		/// <summary>
		/// Initializes a new instance of the <see cref="InnerEditPanelTypeDescriptionProvider"/> class.
		/// </summary>
		public InnerEditPanelTypeDescriptionProvider()
			: base(DefaultProvider)
		{ }

		/// <summary>
		/// Attempts to create a custom type descriptor for an object of the specific type and/or instance.
		/// </summary>
		/// <param name="objectType">The type of object for which to retrieve a type descriptor. This can be null if instance is not null.</param>
		/// <param name="instance">The instance of the type. This can be null if type is not null.</param>
		/// <returns>A custom type descriptor.</returns>
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// The base call delegates to DefaultProvider, the standard provider captured for
			// EditorEditPanel, so the custom descriptor only layers on top of ordinary metadata.
			ICustomTypeDescriptor def = base.GetTypeDescriptor(objectType, instance);

			//If there is no instance defined - walk away...we want to make sure this calue is of use
			if (instance != null)
			{
				// Only an instance request gets the wrapping descriptor, because GetPropertyOwner
				// and the owner check need a real object to inspect.
				return new InnerEditPanelTypeDescriptor(def, instance);
			}
			else
			{
				// Type-only requests have no object to test, so they get the default descriptor
				// with every property visible.
				return def;
			}
		}
	}









	/// <summary>
	/// Custom type descriptor to be used with <see cref="InnerEditorToolbarTypeDescriptionProvider"/>.
	/// </summary>
	public sealed class InnerEditorToolbarTypeDescriptor : CustomTypeDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InnerEditorToolbarTypeDescriptor"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="instance">The instance.</param>
		public InnerEditorToolbarTypeDescriptor(ICustomTypeDescriptor parent, object instance) : base(parent) { }

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			//Get the collection of properties
			PropertyDescriptorCollection propCol = base.GetProperties();

			//Copy the property descriptors so that some of them can be replaced
			PropertyDescriptor[] arrPropMod = new PropertyDescriptor[propCol.Count];
			// Same copy-and-replace approach as the edit panel: the array keeps the base order and
			// count.
			propCol.CopyTo(arrPropMod, 0);

			for (int i = 0; i < arrPropMod.Length; i++)
			{
				//Get the property.
				PropertyDescriptor propDesc = arrPropMod[i];

				//Get the instance of the underlying object whose property is being browsed
				object instForProp = this.GetPropertyOwner(propDesc);

				//If the object is not null and the object is of type EditorToolbar
				if (null != instForProp && instForProp is EditorToolbar)
				{
					// Only a toolbar whose owner is set has its properties hidden; a standalone
					// toolbar shows all of them.
					EditorToolbar pnlButtonField = (EditorToolbar)instForProp;
					if (null != pnlButtonField.owner)
					{
						// Hides the same names as the edit panel except LinkedToolbars, and adds
						// StyleFile. Unlisted names reach continue and keep their original
						// descriptor.
						switch (propDesc.Name)
						{
							case "ID":
								break;
							case "Visible":
								break;
							case "EnableViewState":
								break;
							case "EnableTheming":
								break;
							case "Enabled":
								break;
							case "SkinID":
								break;
							case "PopupHolderID":
								break;
							case "StyleFile":
								break;
							default:
								continue;
						}

						// The replacement keeps the property usable; it only drops out of the
						// property grid and IntelliSense.
						List<Attribute> propAttrCol = new List<Attribute>();

						//Hide this property from the property browser
						propAttrCol.Add(new BrowsableAttribute(false));
						//Also hide it from Intellisense
						propAttrCol.Add(new EditorBrowsableAttribute(EditorBrowsableState.Never));

						//Use this property descriptor
						arrPropMod[i] = TypeDescriptor.CreateProperty(instForProp.GetType(), propDesc, propAttrCol.ToArray());
					}
				}
			}

            // Returns all properties, with the listed ones swapped for hidden copies.
            return new PropertyDescriptorCollection(arrPropMod);
        }
	}

	/// <summary>
	/// Custom type description provider to be used with HTMLEditor controls.
	/// </summary>
	public sealed class InnerEditorToolbarTypeDescriptionProvider : TypeDescriptionProvider
	{
		/// <summary>
		/// Contains the the default provider.
		/// </summary>
		private static readonly TypeDescriptionProvider DefaultProvider = TypeDescriptor.GetProvider(typeof(EditorToolbar));

		/// <summary>
		/// Initializes a new instance of the <see cref="InnerEditorToolbarTypeDescriptionProvider"/> class.
		/// </summary>
		public InnerEditorToolbarTypeDescriptionProvider()
			: base(DefaultProvider)
		{ }

		/// <summary>
		/// Attempts to create a custom type descriptor for an object of the specific type and/or instance.
		/// </summary>
		/// <param name="objectType">The type of object for which to retrieve a type descriptor. This can be null if instance is not null.</param>
		/// <param name="instance">The instance of the type. This can be null if type is not null.</param>
		/// <returns>A custom type descriptor.</returns>
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// Starts from the default EditorToolbar provider's descriptor.
			ICustomTypeDescriptor def = base.GetTypeDescriptor(objectType, instance);

			//If there is no instance defined - walk away...we want to make sure this calue is of use
			if (instance != null)
			{
				// With an instance, the wrapper can check the toolbar's owner and hide properties.
				return new InnerEditorToolbarTypeDescriptor(def, instance);
			}
			else
			{
				// Without an instance, nothing is hidden.
				return def;
			}
		}
	}

	/// <summary>
	/// Custom type descriptor to be used with <see cref="ContextMenuTypeDescriptionProvider"/>.
	/// </summary>
	public sealed class ContextMenuTypeDescriptor : CustomTypeDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenuTypeDescriptor"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="instance">The instance.</param>
		public ContextMenuTypeDescriptor(ICustomTypeDescriptor parent, object instance) : base(parent) { }

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			//Get the collection of properties
			PropertyDescriptorCollection propCol = base.GetProperties();

			//Copy the property descriptors so that some of them can be replaced
			PropertyDescriptor[] arrPropMod = new PropertyDescriptor[propCol.Count];
			// Array copy so entries can be replaced while keeping the base order.
			propCol.CopyTo(arrPropMod, 0);

			// Each property is checked against the owning ContextMenu instance.
			for (int i = 0; i < arrPropMod.Length; i++)
			{
				//Get the property.
				PropertyDescriptor propDesc = arrPropMod[i];

				//Get the instance of the underlying object whose property is being browsed
				object instForProp = this.GetPropertyOwner(propDesc);

				//If the object is not null and the object is of type ContextMenu
				if (null != instForProp && instForProp is Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu)
				{
					// The full namespace is spelled out because ContextMenu is also the name of a
					// namespace here; only a menu whose owner is set gets properties hidden.
					Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu pnlButtonField = (Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu)instForProp;
					if (null != pnlButtonField.owner)
					{
						// Extends the toolbar's list with AdditionalCSS, IgnoreVerticalSeparators
						// and PreservePlace; any other name keeps its descriptor through continue.
						switch (propDesc.Name)
						{
							case "ID":
								break;
							case "Visible":
								break;
							case "EnableViewState":
								break;
							case "EnableTheming":
								break;
							case "Enabled":
								break;
							case "SkinID":
								break;
							case "PopupHolderID":
								break;
							case "StyleFile":
								break;
							case "AdditionalCSS":
								break;
							case "IgnoreVerticalSeparators":
								break;
							case "PreservePlace":
								break;
							default:
								continue;
						}

						// Both attributes go on a copy of the descriptor, leaving the property
						// usable from code.
						List<Attribute> propAttrCol = new List<Attribute>();

						//Hide this property from the property browser
						propAttrCol.Add(new BrowsableAttribute(false));
						//Also hide it from Intellisense
						propAttrCol.Add(new EditorBrowsableAttribute(EditorBrowsableState.Never));

						//Use this property descriptor
						arrPropMod[i] = TypeDescriptor.CreateProperty(instForProp.GetType(), propDesc, propAttrCol.ToArray());
					}
				}
			}

            // Returns the full list, with the hidden copies in place of the originals.
            return new PropertyDescriptorCollection(arrPropMod);
        }
	}

	/// <summary>
	/// Custom type description provider to be used with HTMLEditor controls.
	/// </summary>
	public sealed class ContextMenuTypeDescriptionProvider : TypeDescriptionProvider
	{
		/// <summary>
		/// Contains the the default provider.
		/// </summary>
		private static readonly TypeDescriptionProvider DefaultProvider = TypeDescriptor.GetProvider(typeof(Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu));

		/// <summary>
		/// Initializes a new instance of the <see cref="ContextMenuTypeDescriptionProvider"/> class.
		/// </summary>
		public ContextMenuTypeDescriptionProvider()
			: base(DefaultProvider)
		{ }

		/// <summary>
		/// Attempts to create a custom type descriptor for an object of the specific type and/or instance.
		/// </summary>
		/// <param name="objectType">The type of object for which to retrieve a type descriptor. This can be null if instance is not null.</param>
		/// <param name="instance">The instance of the type. This can be null if type is not null.</param>
		/// <returns>A custom type descriptor.</returns>
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// Base call uses the default ContextMenu provider held in DefaultProvider.
			ICustomTypeDescriptor def = base.GetTypeDescriptor(objectType, instance);

			//If there is no instance defined - walk away...we want to make sure this calue is of use
			if (instance != null)
			{
				// Instance requests get the hiding descriptor.
				return new ContextMenuTypeDescriptor(def, instance);
			}
			else
			{
				// Type-only requests get the default, unfiltered descriptor.
				return def;
			}
		}
	}






	/// <summary>
	/// Custom type descriptor to be used with <see cref="EditorQuickFormattingTypeDescriptionProvider"/>.
	/// </summary>
	public sealed class EditorQuickFormattingTypeDescriptor : CustomTypeDescriptor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditorQuickFormattingTypeDescriptor"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="instance">The instance.</param>
		public EditorQuickFormattingTypeDescriptor(ICustomTypeDescriptor parent, object instance) : base(parent) { }

		/// <summary>
		/// Gets the properties.
		/// </summary>
		/// <param name="attributes">The attributes.</param>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			//Get the collection of properties
			PropertyDescriptorCollection propCol = base.GetProperties();

			//Copy the property descriptors so that some of them can be replaced
			PropertyDescriptor[] arrPropMod = new PropertyDescriptor[propCol.Count];
			// Copy into an array so individual entries can be swapped in place.
			propCol.CopyTo(arrPropMod, 0);

			// Each property's owner is fetched and tested for EditorQuickFormatting.
			for (int i = 0; i < arrPropMod.Length; i++)
			{
				//Get the property.
				PropertyDescriptor propDesc = arrPropMod[i];

				//Get the instance of the underlying object whose property is being browsed
				object instForProp = this.GetPropertyOwner(propDesc);

				//If the object is not null and the object is of type EditorQuickFormatting
				if (null != instForProp && instForProp is EditorQuickFormatting)
				{
					// Hiding applies only when the quick-formatting control has an owner set.
					EditorQuickFormatting pnlButtonField = (EditorQuickFormatting)instForProp;
					if (null != pnlButtonField.owner)
					{
						// Same names as the context menu plus Height; any name not listed leaves
						// the switch through continue and stays visible.
						switch (propDesc.Name)
						{
							case "ID":
								break;
							case "Height":
								break;
							case "Visible":
								break;
							case "EnableViewState":
								break;
							case "EnableTheming":
								break;
							case "Enabled":
								break;
							case "SkinID":
								break;
							case "PopupHolderID":
								break;
							case "StyleFile":
								break;
							case "AdditionalCSS":
								break;
							case "IgnoreVerticalSeparators":
								break;
							case "PreservePlace":
								break;
							default:
								continue;
						}

						// The attributes mark the copy as hidden in the grid and in IntelliSense
						// without removing the property.
						List<Attribute> propAttrCol = new List<Attribute>();

						//Hide this property from the property browser
						propAttrCol.Add(new BrowsableAttribute(false));
						//Also hide it from Intellisense
						propAttrCol.Add(new EditorBrowsableAttribute(EditorBrowsableState.Never));

						//Use this property descriptor
						arrPropMod[i] = TypeDescriptor.CreateProperty(instForProp.GetType(), propDesc, propAttrCol.ToArray());
					}
				}
			}

            // Count and order match the base collection.
            return new PropertyDescriptorCollection(arrPropMod);
        }
	}

	/// <summary>
	/// Custom type description provider to be used with HTMLEditor controls.
	/// </summary>
	public sealed class EditorQuickFormattingTypeDescriptionProvider : TypeDescriptionProvider
	{
		/// <summary>
		/// Contains the the default provider.
		/// </summary>
		private static readonly TypeDescriptionProvider DefaultProvider = TypeDescriptor.GetProvider(typeof(EditorQuickFormatting));

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorQuickFormattingTypeDescriptionProvider"/> class.
		/// </summary>
		public EditorQuickFormattingTypeDescriptionProvider()
			: base(DefaultProvider)
		{ }

		/// <summary>
		/// Attempts to create a custom type descriptor for an object of the specific type and/or instance.
		/// </summary>
		/// <param name="objectType">The type of object for which to retrieve a type descriptor. This can be null if instance is not null.</param>
		/// <param name="instance">The instance of the type. This can be null if type is not null.</param>
		/// <returns>A custom type descriptor.</returns>
		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// Base descriptor comes from the default EditorQuickFormatting provider.
			ICustomTypeDescriptor def = base.GetTypeDescriptor(objectType, instance);

			//If there is no instance defined - walk away...we want to make sure this calue is of use
			if (instance != null)
			{
				// An instance is present, so the owner-aware descriptor is used.
				return new EditorQuickFormattingTypeDescriptor(def, instance);
			}
			else
			{
				// No instance means no owner to check, so the default descriptor is returned.
				return def;
			}
		}
	}


	/// <summary>
	/// Class DesignPanel
	/// </summary>
	[ParseChildren(true)]
	[PersistChildren(false)]
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.DesignPanel", "Obout.Ajax.UI.HTMLEditor.Front.EditPanel.js")]
	internal class DesignPanel : ModePanel
	{
		#region Internal
		/// <summary>
		/// Resource manager provides methods and properties to get from resources for current sheet culture.
		/// </summary>
		internal HTMLEditorLocalizationReader _rm
		{
			// Built lazily on first read and cached in __rm; later reads reuse the same reader.
			get
			{
				// init with Page only when running this under asp.net
				if (__rm == null)
				{
					// IsDesign picks the argument: design mode passes a null page, while run time
					// passes this.Page.
					__rm = new HTMLEditorLocalizationReader(IsDesign ? null : this.Page);
				}
				return __rm;
			}
			// Assigning replaces the cached reader; assigning null makes the next read build a
			// fresh one.
			set { __rm = value; }
		}
		/// <summary>
		/// Backing field for _rm, null until first use.
		/// </summary>
		HTMLEditorLocalizationReader __rm;
		#endregion

		#region Properties
		/// <summary>
		/// Gets the localized version of the string 'Use {0}'.
		/// </summary>
		[ClientPropertyName("useVerb")]
		[ExtenderControlProperty]
		public string UseVerb
		{
			// Sent to client script as useVerb; the {0} placeholder is left in the text. The
			// English text is passed as the fallback when the resource lookup has no entry.
			get { return GetFromResource("UseVerb", "Use {0}"); }
		}

		/// <summary>
		/// Gets the localized version of the string 'Pasting from MS Word is switched on. Just now: {0}'.
		/// </summary>
		[ClientPropertyName("onPasteFromMSWord")]
		[ExtenderControlProperty]
		public string OnPasteFromMSWord
		{
			// Exposed to client script as onPasteFromMSWord, with its {0} placeholder left
			// unfilled on the server.
			get { return GetFromResource("OnPasteFromMSWord", "Pasting from MS Word is switched on. Just now: {0}"); }
		}

		/// <summary>
		/// Gets the localized version of the string 'Plain text pasting is switched on. Just now: {0}'.
		/// </summary>
		[ClientPropertyName("onPastePlainText")]
		[ExtenderControlProperty]
		public string OnPastePlainText
		{
			// Exposed to client script as onPastePlainText; the English text is the fallback
			// value.
			get { return GetFromResource("OnPastePlainText", "Plain text pasting is switched on. Just now: {0}"); }
		}

		// the three texts have no default value: they go to the client while it is described
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeUseVerb() { return IsRenderingScript; }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeOnPasteFromMSWord() { return IsRenderingScript; }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeOnPastePlainText() { return IsRenderingScript; }
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public DesignPanel()
			: base(HtmlTextWriterTag.Iframe)
		{ }

		/// <summary>
		/// Gets value from resource by it's name
		/// </summary>
		protected string GetFromResource(string name, string defaultValue)
		{
			// Uses this object's runtime type as the lookup key, so a subclass resolves strings
			// against its own type, with defaultValue handed to the reader as the fallback.
			return _rm.GetString(this.GetType(), name, defaultValue);
		}

		/// <summary>
		/// Inits current instance of this class and content
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// The base initialization runs before any attributes or styles are added.
			base.OnInit(e);
			// Names the iframe after ClientID, giving each editor instance its own frame name on
			// the page.
			Attributes.Add("name", ClientID);
			// Margins and frameborder are zeroed so the iframe draws no frame or inner margin
			// around the edit area.
			Attributes.Add("marginheight", "0");
			Attributes.Add("marginwidth", "0");
			Attributes.Add("frameborder", "0");

			// Only when EditPanel.IE reports Internet Explorer does the iframe get
			// src="javascript:false;"; other browsers render it with no src attribute.
			if (EditPanel.IE(Page))
				Attributes.Add("src", "javascript:false;");

			// Unit.Pixel(0).ToString() yields "0px", so the inline style sets border-width:0px as
			// well as frameborder=0.
			Style.Add(HtmlTextWriterStyle.BorderWidth, Unit.Pixel(0).ToString());
		}
	}
}
