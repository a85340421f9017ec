/*
 * Builds the editor's top toolbar from a predefined button set chosen by Appearance, then lets
 * page markup drop or swap single buttons. Setting Appearance refills the inherited
 * PredefinedButtons collection. At run time OnInit fills the Full set if nothing has filled it
 * yet. CreateChildControls applies RemovePredefinedButtons and then EditPredefinedButtons before
 * the base class builds the controls. Buttons are matched by runtime type, searching recursively
 * inside ButtonsGroup entries, and a non-empty ButtonsTemplate keeps the predefined set from being
 * filled outside the designer.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using Obout.Ajax.UI.HTMLEditor.ToolbarButton;
using System.Collections.ObjectModel;
using System.Drawing.Design;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Pulls in the Toolbar client script and registers the EditorTopToolbar client type from the
    /// editor script resource.
    /// </summary>
    [RequiredScript(typeof(Toolbar))]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.EditorTopToolbar", "Obout.Ajax.UI.HTMLEditor.Front.Editor.js")]
    [ToolboxItem(false)]
    public class EditorTopToolbar : EditorToolbar
    {
        public EditorTopToolbar() : base()
        {
        }

        /// <summary>
        /// Exposes the base child-control creation as a public call, so outside code can make sure
        /// the buttons exist before it uses them.
        /// </summary>
        public void EnsureChildControls()
        {
            base.EnsureChildControls();
        }

        public enum AppearanceType { Full, Custom, Lite }

        [DefaultValue(AppearanceType.Full)]
        [NotifyParentProperty(true)]
        [Category("Appearance")]
        [Description("Appearance type")]
        public virtual AppearanceType Appearance
        {
            // Falls back to Full when ViewState has no stored value, so an unset Appearance
            // behaves like Full everywhere it is read.
            get { return (AppearanceType)(ViewState["AppearanceType"] ?? AppearanceType.Full); }
            set 
            {
                ViewState["AppearanceType"] = value;
                // Same as IsDesign || ButtonsTemplate is empty: at run time a template stops the
                // refill, while in the designer the refill always happens.
                if ((!IsDesign && string.IsNullOrEmpty(ButtonsTemplate)) || IsDesign)
                {
                    // Clears first so switching appearance replaces the set instead of appending a
                    // second one.
                    PredefinedButtons.Clear();
                    switch (value)
                    {
                        case AppearanceType.Full:
                            FullSet(PredefinedButtons);
                            break;
                        case AppearanceType.Lite:
                            LiteSet(PredefinedButtons);
                            break;
                        case AppearanceType.Custom:
                            CustomSet(PredefinedButtons);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Entries here are only used for their runtime type; CreateChildControls removes the first
        /// predefined button of each entry's type.
        /// </summary>
        private Collection<CommonButton> _removePredefinedButtons;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Editor(typeof(RemoveEditButtonCollectionEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ButtonsCollectionTypeConverter))]
        [Description("Buttons to be removed from the predefined buttons set")]
        public virtual Collection<CommonButton> RemovePredefinedButtons
        {
            // Created lazily, so the getter never returns null and the markup parser can add items
            // straight into it.
            get
            {
                if (_removePredefinedButtons == null)
                    _removePredefinedButtons = new Collection<CommonButton>();
                return _removePredefinedButtons;
            }
            internal set
            {
                _removePredefinedButtons = value;
            }
        }

        /// <summary>
        /// Each entry replaces the first predefined button of the same type, keeping that button's
        /// position.
        /// </summary>
        private Collection<CommonButton> _editPredefinedButtons;
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [Editor(typeof(RemoveEditButtonCollectionEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ButtonsCollectionTypeConverter))]
        [Description("Buttons to be edited in the predefined buttons set")]
        public virtual Collection<CommonButton> EditPredefinedButtons
        {
            get
            {
                if (_editPredefinedButtons == null)
                    _editPredefinedButtons = new Collection<CommonButton>();
                return _editPredefinedButtons;
            }
            internal set
            {
                _editPredefinedButtons = value;
            }
        }

        /// <summary>
        /// Walks the collection depth first and removes only the first non-group entry that is an
        /// instance of type, subclasses included. A second Bold elsewhere would need a second Bold
        /// entry in RemovePredefinedButtons. A group itself is never removed, only searched.
        /// </summary>
        private bool removeFromCollection(Collection<CommonButton> source, Type type)
        {
            for (int i = 0; i < source.Count; i++)
            {
                CommonButton b = source[i];
                if (typeof(ButtonsGroup).IsInstanceOfType(b))
                {
                    ButtonsGroup g = b as ButtonsGroup;
                    // Stops the whole search as soon as a nested group reports a removal, so the
                    // outer loop does not go on with an index that may now be stale.
                    if (removeFromCollection(g.Buttons, type))
                        return true;
                }
                else if (type.IsInstanceOfType(b))
                {
                    // Returning right after RemoveAt means the shifted indexes are never read by
                    // this loop.
                    source.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches on the new button's own type, so an entry of type Bold replaces the first Bold
        /// found, even one nested inside a group.
        /// </summary>
        private bool replaceInCollection(Collection<CommonButton> source, CommonButton newButton)
        {
            Type type = newButton.GetType();
            for (int i = 0; i < source.Count; i++)
            {
                CommonButton b = source[i];
                if (typeof(ButtonsGroup).IsInstanceOfType(b))
                {
                    ButtonsGroup g = b as ButtonsGroup;
                    if (replaceInCollection(g.Buttons, newButton))
                        return true;
                }
                else if (type.IsInstanceOfType(b))
                {
                    // Carries the old ID over, so anything that finds the button by ID still finds
                    // its replacement.
                    newButton.ID = b.ID;
                    // Inserting at i pushes the old button to i + 1, which is then removed; the
                    // new button ends up in exactly the old slot.
                    source.Insert(i, newButton);
                    source.RemoveAt(i + 1);
                    return true;
                }
            }
            return false;
        }

        protected override void CreateChildControls()
        {
            // The designer may not have run the Appearance setter, so the set is rebuilt here to
            // show the current appearance.
            if (this.IsDesign && string.IsNullOrEmpty(ButtonsTemplate))
            {
                PredefinedButtons.Clear();
                switch (Appearance)
                {
                    case AppearanceType.Full:
                        FullSet(PredefinedButtons);
                        break;
                    case AppearanceType.Lite:
                        LiteSet(PredefinedButtons);
                        break;
                    case AppearanceType.Custom:
                        CustomSet(PredefinedButtons);
                        break;
                }
            }

            // Removals run before edits. If markup removes and also edits the only Bold, the edit
            // finds nothing and throws at run time.
            for (int i = 0; i < RemovePredefinedButtons.Count; i++)
            {
                // A type missing from the set is an error only at run time; in the designer it is
                // skipped so the design surface still renders.
                if (!removeFromCollection(PredefinedButtons, RemovePredefinedButtons[i].GetType()) && !IsDesign)
                    throw new Exception("Not found in predefined buttons: " + RemovePredefinedButtons[i].GetType().Name);
            }

            for (int i = 0; i < EditPredefinedButtons.Count; i++)
            {
                if (!replaceInCollection(PredefinedButtons, EditPredefinedButtons[i]) && !IsDesign)
                    throw new Exception("Not found in predefined buttons: " + EditPredefinedButtons[i].GetType().Name);
            }

            // Called last, so the base class builds controls from the already trimmed and edited
            // PredefinedButtons.
            base.CreateChildControls();
        }

        protected override void OnInit(EventArgs e)
        {
            // Fires only when nothing has filled the set. For example, with Appearance never set
            // the setter never ran, so the count is 0 and the Full set is loaded. Custom is left
            // empty on purpose, so only CustomSet or markup supplies its buttons.
            if (!IsDesign && PredefinedButtons.Count == 0 &&
                Appearance != AppearanceType.Custom && string.IsNullOrEmpty(ButtonsTemplate))
            {
                FullSet(PredefinedButtons);
            }
            // The base OnInit runs after the set is filled, so it already sees the buttons.
            base.OnInit(e);
        }
        
        /// <summary>
        /// Adds nothing here, so the Custom appearance yields an empty set unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void CustomSet(Collection<CommonButton> col)
        {
        }

        /// <summary>
        /// A short set of undo/redo, basic text styles, colors and style removal, with the text
        /// indicator last.
        /// </summary>
        protected virtual void LiteSet(Collection<CommonButton> col)
        {
            ButtonsGroup gr = new ButtonsGroup();
            gr.Buttons.Add(new Undo());
            gr.Buttons.Add(new Redo());
            // Each group ends with its own separator, so the line between groups is part of the
            // group and is removed or kept with it.
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new Bold());
            gr.Buttons.Add(new Italic());
            gr.Buttons.Add(new Underline());
            gr.Buttons.Add(new StrikeThrough());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            // The color groups sit at top level, each followed by a top-level separator instead of
            // one inside a group.
            col.Add(new ForeColorGroup());
            col.Add(new HorizontalSeparator());
            col.Add(new BackColorGroup());
            col.Add(new HorizontalSeparator());
            col.Add(new RemoveStyles());

            col.Add(new TextIndicator());
        }

        /// <summary>
        /// Builds the complete button set in display order. The Lite buttons are all present here
        /// too, so a Lite set can be reached by removing buttons from Full, though not in the same
        /// positions.
        /// </summary>
        protected virtual void FullSet(Collection<CommonButton> col)
        {
            ButtonsGroup gr = new ButtonsGroup();
            gr.Buttons.Add(new Undo());
            gr.Buttons.Add(new Redo());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new Bold());
            gr.Buttons.Add(new Italic());
            gr.Buttons.Add(new Underline());
            gr.Buttons.Add(new StrikeThrough());
            gr.Buttons.Add(new SubScript());
            gr.Buttons.Add(new SuperScript());
            gr.Buttons.Add(new ToLowerCase());
            gr.Buttons.Add(new ToUpperCase());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            col.Add(new ForeColorGroup());
            col.Add(new HorizontalSeparator());
            col.Add(new BackColorGroup());
            col.Add(new HorizontalSeparator());

            gr = new ButtonsGroup();
            gr.Buttons.Add(new GetFormat());
            gr.Buttons.Add(new ApplyFormat());
            gr.Buttons.Add(new RemoveStyles());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            col.Add(new FontName());
            col.Add(new HorizontalSeparator());
            // The namespace prefix keeps this button type distinct from other FontSize types
            // reachable through the file's usings.
            col.Add(new ToolbarButton.FontSize());
            col.Add(new HorizontalSeparator());
            col.Add(new Header());
            col.Add(new HorizontalSeparator());

            gr = new ButtonsGroup();
            gr.Buttons.Add(new Cut());
            gr.Buttons.Add(new Copy());
            gr.Buttons.Add(new Paste());
            gr.Buttons.Add(new PasteText());
            gr.Buttons.Add(new PasteWord());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new DecreaseIndent());
            gr.Buttons.Add(new IncreaseIndent());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new MakeNotEditable());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new Paragraph());
            gr.Buttons.Add(new JustifyLeft());
            gr.Buttons.Add(new JustifyCenter());
            gr.Buttons.Add(new JustifyRight());
            gr.Buttons.Add(new JustifyFull());
            gr.Buttons.Add(new RemoveAlignment());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new Ltr());
            gr.Buttons.Add(new Rtl());
            gr.Buttons.Add(new RemoveDirection());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new OrderedList());
            // Qualified for the same reason, since System.Web.UI.WebControls also has a
            // BulletedList type.
            gr.Buttons.Add(new ToolbarButton.BulletedList());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new InsertLink());
            gr.Buttons.Add(new RemoveLink());
            gr.Buttons.Add(new InsertHR());
            gr.Buttons.Add(new InsertIcon());
            gr.Buttons.Add(new InsertSpecialCharacter());
            gr.Buttons.Add(new ImportDocument());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new InsertTable());
            gr.Buttons.Add(new InsertDiv());
            gr.Buttons.Add(new InsertImage());
            gr.Buttons.Add(new InsertFlash());
            gr.Buttons.Add(new InsertMedia());
            gr.Buttons.Add(new InsertFlashVideo());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new InsertForm());
            gr.Buttons.Add(new InsertCheckBox());
            gr.Buttons.Add(new InsertRadio());
            gr.Buttons.Add(new InsertTextBox());
            gr.Buttons.Add(new InsertPassword());
            gr.Buttons.Add(new InsertHidden());
            gr.Buttons.Add(new InsertButton());
            gr.Buttons.Add(new InsertSubmit());
            gr.Buttons.Add(new InsertReset());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            gr = new ButtonsGroup();
            gr.Buttons.Add(new InsertAnchor());
            gr.Buttons.Add(new AnchorsToggle());
            gr.Buttons.Add(new HorizontalSeparator());
            col.Add(gr);

            // The last group has no trailing separator, so nothing splits it from the text
            // indicator that follows.
            gr = new ButtonsGroup();
            gr.Buttons.Add(new SpellCheck());
            gr.Buttons.Add(new SelectAll());
            gr.Buttons.Add(new SelectNone());
            gr.Buttons.Add(new Print());
            gr.Buttons.Add(new ContextMenuButton());
            col.Add(gr);

            col.Add(new TextIndicator());
        }

        /// <summary>
        /// Sealed so subclasses can change the buttons but not this fixed type string handed to the
        /// base toolbar.
        /// </summary>
        protected sealed override string ToolbarType
        {
            get { return "oae_editor_toptoolbar"; }
        }
    }
}
