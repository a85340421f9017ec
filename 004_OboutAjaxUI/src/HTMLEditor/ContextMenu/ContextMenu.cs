/*
 * Builds a right-click menu as a toolbar whose entries are put together in CreateChildControls.
 * When UsePredefinedItems holds, the predefined entries are copied into PredefinedButtons first;
 * ItemsTemplate can load those entries from a template file. Each RemovePredefinedItems entry then
 * deletes the first predefined button of its type. Each EditPredefinedItems entry swaps out the
 * first button of its type at the same position and keeps that button's ID. AddItems are then
 * appended to AddButtons before the base toolbar builds its controls. Settings are kept in
 * ViewState and get their defaults on read. The rendered block is absolutely positioned far
 * off-screen, and in design mode only a placeholder text is written.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ContextMenu
{
    /// <summary>
    /// 'Context Menu' for HTMLEditor
    /// </summary>
    [RequiredScript(typeof(Toolbar))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu",
                          "Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenuCommon.js")]
    [ClientCssResource("Obout.Ajax.UI.HTMLEditor.ContextMenu.ContextMenu.css")]
    [ToolboxItem(false)]
    [ParseChildren(true)]
    [PersistChildren(false)]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    [TypeDescriptionProvider(typeof(ContextMenuTypeDescriptionProvider))]
    public class ContextMenu : Toolbar
    {
        /// <summary>
        /// Backing store for PredefinedItems; created on first read, and replaced outright when
        /// ItemsTemplate is set outside design mode.
        /// </summary>
        private Collection<DesignModeItem> _predefinedButtons;
        /// <summary>
        /// Backing store for AddItems; created on first read so callers never get null.
        /// </summary>
        private Collection<DesignModeItem> _addButtons;
        /// <summary>
        /// Panel consulted by GetButtonsByType; stays null until something sets owner.
        /// </summary>
        private EditPanel _owner;
        /// <summary>
        /// Types listed here pick which predefined buttons CreateChildControls deletes; only each
        /// entry's runtime type is used.
        /// </summary>
        private Collection<DesignModeItem> _removePredefinedItems;
        /// <summary>
        /// Replacement items; each one takes the place and ID of the first predefined button of its
        /// own type.
        /// </summary>
        private Collection<DesignModeItem> _editPredefinedItems;

        /// <summary>
        /// Whether to use the predefined items set
        /// </summary>
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        [Description("Whether to use the predefined items set")]
        [Category("Appearance")]
        public virtual bool UsePredefinedItems
        {
            get
            {
                // ViewState yields null for a key never set, so the coalesce supplies the default
                // true; a stored value survives postbacks.
                return (bool)(ViewState["UsePredefinedItems"] ?? true);
            }
            set { ViewState["UsePredefinedItems"] = value; }
        }

        /// <summary>
        /// Whether to keep paternity of the contextmenu on open.
        /// Useful when one wants to store global contextmenu variable in HTML document
        /// </summary>
        [ExtenderControlProperty]
        [ClientPropertyName("keepPaternity")]
        [DefaultValue(false)]
        [Description("Whether to keep paternity of the contextmenu on open.")]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public virtual bool KeepPaternity
        {
            get
            {
                // Defaults to false; the extender attributes pass the value to client script under
                // the name keepPaternity.
                return (bool)(ViewState["KeepPaternity"] ?? false);
            }
            set { ViewState["KeepPaternity"] = value; }
        }

        /// <summary>
        /// Whether to show disabled items or not
        /// </summary>
        [ExtenderControlProperty]
        [ClientPropertyName("showDisabledItems")]
        [DefaultValue(true)]
        [Description("Whether to show disabled items")]
        [Category("Appearabce")]
        [NotifyParentProperty(true)]
        public virtual bool ShowDisabledItems
        {
            get
            {
                // Defaults to true and reaches client script as showDisabledItems.
                return (bool)(ViewState["ShowDisabledItems"] ?? true);
            }
            set { ViewState["ShowDisabledItems"] = value; }
        }

        /// <summary>
        /// Overrided width property, allow setting it at DesignTime 
        /// </summary>
        [Browsable(true)]
        public override System.Web.UI.WebControls.Unit Width
        {
            get
            {
                // Passes straight through to the base; the override exists only to carry the
                // Browsable(true) attribute.
                return base.Width;
            }
            set { base.Width = value; }
        }

        /// <summary>
        /// Gets or sets the CSS class property
        /// </summary>
        [DefaultValue("")]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public override string CssClass
        {
            get
            {
                // An empty value makes AddAttributesToRender fall back to the class name
                // oae_contextmenu.
                return (string)(ViewState["CssClass"] ?? "");
            }
            set
            {
                ViewState["CssClass"] = value;
            }
        }

        /// <summary>
        /// Items added to ContextMenu by default ( if UsePredefinedItems is set ).
        /// </summary>
        protected virtual Collection<DesignModeItem> PredefinedItems
        {
            get
            {
                // Lazy creation means the getter never returns null, even before any template is
                // resolved.
                if (null == _predefinedButtons)
                {
                    _predefinedButtons = new Collection<DesignModeItem>();
                }
                return _predefinedButtons;
            }
            private set
            {
                _predefinedButtons = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file from which to read the predefied contextmenu items
        /// </summary>
        [DefaultValue("")]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        [Description("File name of the template with the predefined items")]
        public virtual string ItemsTemplate
        {
            get { return (string)(ViewState["ItemsTemplate"] ?? ""); }
            set
            {
                ViewState["ItemsTemplate"] = value;

                // In design mode the template is not resolved and PredefinedItems keeps whatever
                // it held. At run time every assignment reloads the collection from the named
                // template under TemplatesFolder and discards any previous one.
                if (!IsDesign)
                {
                    PredefinedItems = Utility.TemplateResolver<Collection<DesignModeItem>>(value, IsDesign, null,
                        "Obout.Ajax.UI.HTMLEditor.ContextMenu", new Collection<DesignModeItem>(), TemplatesFolder,
                        "item", new string[][] { new string[] {"DesignModeItem", "item"} });
                }
            }
        }

        /// <summary>
        /// Obsolete; use ItemsTemplate instead
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Obsolete("ItemsTemplate instead")]
        public override string ButtonsTemplate
        {
            get
            {
                // Hidden from designers and code browsing; the value comes unchanged from the base
                // toolbar.
                return base.ButtonsTemplate;
            }
        }

        /// <summary>
        /// Contextmenu items added by user
        /// </summary>
        [Description("Context menu items added by user")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ItemsCollectionTypeConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Editor(typeof(ContextMenuCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual Collection<DesignModeItem> AddItems
        {
            get
            {
                // Lazily created; its entries are copied into AddButtons during
                // CreateChildControls and are never checked against removals or edits.
                if (null == _addButtons)
                {
                    _addButtons = new Collection<DesignModeItem>();
                }
                return _addButtons;
            }
            internal set
            {
                _addButtons = value;
            }
        }

        /// <summary>
        /// AddButtons of the toolbar
        /// </summary>
        [Obsolete("Use AddItems instead")]
        [PersistenceMode(PersistenceMode.Attribute)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Collection<Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton> AddButtons
        {
            get
            {
                // Hidden in favour of AddItems, yet CreateChildControls still appends the AddItems
                // entries to this base collection.
                return base.AddButtons;
            }
        }

        /// <summary>
        /// Gets or sets the CSS styles used by the ContextMenu object
        /// </summary>
        public sealed override string AdditionalCSS
        {
            // The getter always returns an empty string, so reading never shows what the setter
            // stored in the base; being sealed, derived menus cannot change that.
            get { return ""; }
            set { base.AdditionalCSS = value; }
        }

        /// <summary>
        /// Items to be removed from the predefined items collection
        /// </summary>
        [Description("Items to be removed from the predefined items set")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ItemsCollectionTypeConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Editor(typeof(RemoveEditItemCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual Collection<DesignModeItem> RemovePredefinedItems
        {
            get
            {
                // Created on demand; an entry with no matching predefined button makes
                // CreateChildControls throw outside design mode.
                if (null == _removePredefinedItems)
                {
                    _removePredefinedItems = new Collection<DesignModeItem>();
                }
                return _removePredefinedItems;
            }
            internal set
            {
                _removePredefinedItems = value;
            }
        }

        /// <summary>
        /// Items to be edited from the predefinde items collection
        /// These items represt the new candidates for the pairs of predefined items
        /// </summary>
        [Description("Items to be edited in the predefined items set")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ItemsCollectionTypeConverter))]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Editor(typeof(RemoveEditItemCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual Collection<DesignModeItem> EditPredefinedItems
        {
            get
            {
                // Created on demand; the same not-found rule as for removals applies here.
                if (null == _editPredefinedItems)
                {
                    _editPredefinedItems = new Collection<DesignModeItem>();
                }
                return _editPredefinedItems;
            }
            internal set
            {
                _editPredefinedItems = value;
            }
        }

        /// <summary>
        /// When non-null, GetButtonsByType calls its ensureOnPopupHolderID before searching for
        /// buttons.
        /// </summary>
        internal EditPanel owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Makes the protected base method reachable inside the assembly, so other classes can
        /// force CreateChildControls to run.
        /// </summary>
        internal void EnsureChildControls()
        {
            base.EnsureChildControls();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // On the design surface only the literal placeholder appears, and no item markup is
            // produced.
            if (IsDesign)
            {
                writer.Write("[ContextMenu]");
                return;
            }
            base.Render(writer);
        }

        /// <see cref="CommonToolbar.GetButtonsByType"/>
        public override Collection<Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton> GetButtonsByType(Type type)
        {
            // With no owner, the lookup goes straight to the base toolbar.
            if (owner != null)
            {
                owner.ensureOnPopupHolderID();
            }
            return base.GetButtonsByType(type);
        }

        protected override System.Web.UI.WebControls.Style CreateControlStyle()
        {

            // Builds the style on this control's ViewState, so style values persist together with
            // the control's other state.
            ContextMenuStyle style = new ContextMenuStyle(ViewState, this);
            return style;
        }



        private sealed class ContextMenuStyle : System.Web.UI.WebControls.Style
        {
            public ContextMenuStyle(StateBag state, ContextMenu contextMenu)
                : base(state)
            {
            }

            protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
            {
                base.FillStyleAttributes(attributes, urlResolver);
                // Appended after the base attributes, this places the menu absolutely, 2000 pixels
                // above the page top and at the left edge, whatever other style values were set.
                attributes.Add(HtmlTextWriterStyle.Position, "absolute");
                attributes.Add(HtmlTextWriterStyle.Top, "-2000px");
                attributes.Add(HtmlTextWriterStyle.Left, "0px");
            }
        }

        /// <see cref="Toolbar.OnPreRender"/>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Height = Height;//needed to set css style
        }

        /// <see cref="CommonToolbar.CreateChildControls"/>
        protected override void CreateChildControls()
        {
            // Copying first is required because the removals and edits below search
            // PredefinedButtons. If UsePredefinedItems is false, nothing is copied here, and any
            // remove or edit entry that finds no match throws outside design mode.
            if (UsePredefinedItems)
            {
                foreach (DesignModeItem button in PredefinedItems)
                {
                    PredefinedButtons.Add(button);
                }
            }

            // Each entry removes one button. For example, listing RemoveImageItem twice removes
            // the first two buttons of that type, and throws on the second entry if only one
            // existed.
            for (int i = 0; i < RemovePredefinedItems.Count; i++)
            {
                if (!removeFromCollection(PredefinedButtons, RemovePredefinedItems[i].GetType()))
                {
                    if (!IsDesign) throw new System.Exception("Not found in predefined buttons: " + RemovePredefinedItems[i].GetType().Name);
                }
            }

            for (int i = 0; i < EditPredefinedItems.Count; i++)
            {
                // Edits run after removals, so editing a type that was just removed finds no match
                // and throws outside design mode.
                if (!replaceInCollection(PredefinedButtons, EditPredefinedItems[i]))
                {
                    if (!IsDesign) throw new System.Exception("Not found in predefined buttons: " + EditPredefinedItems[i].GetType().Name);
                }
            }

            // User items are appended without any type check, so they can duplicate predefined
            // entries.
            foreach (DesignModeItem item in AddItems)
            {
                AddButtons.Add(item);
            }

            // This call comes last because the base builds its children from the collections
            // filled above.
            base.CreateChildControls();
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The class attribute is added before the base attributes, using the oae_contextmenu
            // fallback when CssClass is empty.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, (CssClass.Length == 0) ? "oae_contextmenu" : CssClass);
            base.AddAttributesToRender(writer);
        }

        #region utility methods ( remove, replace )

        /// <summary>
        /// Matches with IsInstanceOfType, so a button whose type derives from the given type is
        /// also removed. Only the first match goes; the method returns false for an empty
        /// collection or when nothing matches.
        /// </summary>
        bool removeFromCollection(Collection<Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton> source, Type type)//type of the element to remove
        {
            for (int i = 0; i < source.Count; i++)
            {
                Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton item = source[i];
                if (type.IsInstanceOfType(item))
                {
                    source.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The replacement copies the old button's ID before taking its slot. For [A,B,C] with B
        /// matching at i=1, Insert gives [A,N,B,C] and RemoveAt(2) gives [A,N,C], so the position
        /// is kept. Buttons whose type derives from newItem's type also match.
        /// </summary>
        bool replaceInCollection(Collection<Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton> source, DesignModeItem newItem)
        {
            Type type = newItem.GetType();
            for (int i = 0; i < source.Count; i++)
            {
                Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommonButton item = source[i];
                if (type.IsInstanceOfType(item))
                {
                    newItem.ID = item.ID;
                    source.Insert(i, newItem);
                    source.RemoveAt(i + 1);
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
