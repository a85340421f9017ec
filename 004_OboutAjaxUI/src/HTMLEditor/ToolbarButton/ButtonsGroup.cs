/*
 * Defines ButtonsGroup, a Design-mode toolbar item that holds other buttons in a lazily created
 * collection. When its child controls are built, it lays them out as a single-row table with one
 * cell per button in collection order. Subclasses such as BackColorGroup fill the collection in
 * their constructors, and the table is added to Content before the base child-control step runs.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    /// <summary>
    /// Toolbar group of other ToolbarButtons
    /// </summary>
    [
    RequiredScript(typeof(CommonToolkitScripts)),
    ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.ButtonsGroup",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false)
    ]
    public class ButtonsGroup : BoxButton
    {
        #region Ctor
        /// <summary>
        /// Constructor
        /// </summary>
        public ButtonsGroup()
        {
            CssClass = "oae_toolbar_group";
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Ensures that child controls of this group are created
        /// </summary>
        public new void EnsureChildControls()
        {
            // Makes the protected Control.EnsureChildControls public by hiding it with new. It
            // only forwards to the base method.
            base.EnsureChildControls();
        }
        #endregion

        #region Properties

        #region Buttons
        /// <summary>
        /// Backing store for Buttons. It stays null until Buttons is first read.
        /// </summary>
        private Collection<CommonButton> _buttons;

        /// <summary>
        /// Contains all buttons of this group
        /// </summary>
        [
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Category("Appearance"),
        Description("Gets collection of inner buttons"),
        PersistenceMode(PersistenceMode.InnerProperty)
        ]
        public virtual Collection<CommonButton> Buttons
        {
            get
            {
                if (_buttons == null)
                {
                    // Created on first access, so Buttons never returns null, and a group with no
                    // buttons yields an empty collection.
                    _buttons = new Collection<CommonButton>();
                }

                return _buttons;
            }
        }
        #endregion


        /// <seealso cref="System.Web.UI.WebControls.WebControl.CssClass"/>
        [DefaultValue("oae_toolbar_group")]
        public override string CssClass
        {
            get
            {
                // Always returns this constant whatever value was assigned, including the one set
                // in the constructor, because only the getter is overridden.
                return "oae_toolbar_group";
            }
        }

        #endregion

        #region Overriden properties

        #region ActiveModes

        /// <summary>
        /// Contains modes of HTML Editor in which this toolbar button is enabled
        /// </summary>
        public sealed override Collection<ActiveModeType> ActiveModes
        {
            get
            {
                // A new collection on each read, sealed to Design only, so changes to the returned
                // value are not kept.
                return new Collection<ActiveModeType>() { ActiveModeType.Design };
            }
        }

        /// <seealso cref="M:ToolbarButton.DoooSerializeActiveModesIds"/>
        protected override bool DoooSerializeActiveModesIds()
        {
            return ActiveModesIds != "0";
        }
        #endregion

        #region DefaultToolTip

        /// <seealso cref="M:ToolbarButton.DefaultToolTip"/>
        public override string DefaultToolTip
        {
            get
            {
                return "";
            }
        }
        #endregion

        #endregion

        #region Inherited methods

        #region CreateChildControls
        /// <seealso cref="WebControl.CreateChildControls"/>
        protected override void CreateChildControls()
        {
            Table t = new Table();
            this.Content.Add(t);
            // Zero spacing and padding are written as raw HTML attributes, so the cells sit flush
            // against each other.
            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "0");

            TableRow r = new TableRow();
            t.Rows.Add(r);

            // Creates one cell per button in collection order, so an empty group renders a table
            // with one empty row. Adding a button to a cell makes it that cell's child control.
            for (int i = 0; i < Buttons.Count; i++)
            {
                TableCell c = new TableCell();
                r.Cells.Add(c);
                c.Controls.Add(Buttons[i]);
            }

            base.CreateChildControls();
        }
        #endregion

        #region CreateChilds
        internal override void CreateChilds(Ajax.UI.HTMLEditor.DesignerWithMapPath designer)
        {
            base.CreateChilds(designer);
        }
        #endregion

        #endregion
    }
}
