/*
 * A popup holder for the rich-text editor that, outside design mode, makes sure the color picker,
 * special-character and icon popups are preloaded rather than added on demand. The constructors
 * fill a private list with popup instances. OnInit then walks that list and adds each one to
 * Preload unless a popup of the same exact type is already there. Along the way, checkTypeInMarkup
 * takes any matching entry out of Demand, so a popup type does not end up in both collections. The
 * inherited appearance and state properties are re-declared only to hide them from the property
 * grid.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Class which instantiates HTML Editor popup holder.
    /// </summary>
    [
        RequiredScript(typeof(Obout.Ajax.UI.HTMLEditor.Popups.ColorPickerPopup)),
        RequiredScript(typeof(Obout.Ajax.UI.HTMLEditor.Popups.Icons))
    ]
    [ToolboxData("<{0}:EditorPopupHolder runat=\"server\"></{0}:EditorPopupHolder>")]
    [ParseChildren(true), PersistChildren(false)]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    public class EditorPopupHolder : PopupHolder
    {
        /// <summary>
        /// Gets the CSS class of the control's element.
        /// </summary>
        [Browsable(false)]
        public override string CssClass
        { get { return base.CssClass; } }

        /// <summary>
        /// Gets or sets the skin to apply to the control.
        /// </summary>
        [Browsable(false)]
        public override string SkinID
        {
            get { return base.SkinID; }
            set { base.SkinID = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the control is rendered as disabled.
        /// </summary>
        [Browsable(false)]
        public override bool Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the server control turns on its theming support.
        /// </summary>
        [Browsable(false)]
        public override bool EnableTheming
        {
            get { return base.EnableTheming; }
            set { base.EnableTheming = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control maintains its view state, and the
        /// view state of any child controls it contains, when the current page request ends. Use
        /// this property to read or change the control's view state if it has already been enabled.
        /// </summary>
        [Browsable(false)]
        public override bool EnableViewState
        {
            get { return base.EnableViewState; }
            set { base.EnableViewState = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a server control is rendered as UI on the page.
        /// </summary>
        [Browsable(false)]
        public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Gets or sets the programmatic identifier assigned to the server control.
        /// </summary>
        public override string ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        /// <summary>
        /// Collection of popups to be added on demand.
        /// </summary>
        public override PopupCollection Demand
        {
            // Exposed read-only here, but checkTypeInMarkup removes entries from this collection
            // during Init.
            get { return base.Demand; }
        }

        /// <summary>
        /// Have to be preloaded
        /// </summary>
        private PopupCollection bePreloaded = new PopupCollection();

        /// <summary>
        /// Constructor of the HTML Editor holder
        /// </summary>
        public EditorPopupHolder()
        {
            // IsDesign is checked in the constructor, so in design mode the list stays empty and
            // OnInit neither adds to Preload nor removes anything from Demand.
            if(!IsDesign)
            {
                bePreloaded.Add(new Obout.Ajax.UI.HTMLEditor.Popups.ColorPickerPopup());
                bePreloaded.Add(new Obout.Ajax.UI.HTMLEditor.Popups.SpecialCharacters());
                bePreloaded.Add(new Obout.Ajax.UI.HTMLEditor.Popups.Icons());
            }
        }

        /// <summary>
        /// Lets assembly code choose which popups to preload: (true, false) preloads only the color
        /// picker, (false, true) only the special-character and icon popups, and (false, false)
        /// none.
        /// </summary>
        internal EditorPopupHolder(bool colorPickerPopup, bool otherPopups)
        {
            if(!IsDesign)
            {
                if(colorPickerPopup)
                {
                    bePreloaded.Add(new Obout.Ajax.UI.HTMLEditor.Popups.ColorPickerPopup());
                }
                if(otherPopups)
                {
                    bePreloaded.Add(new Obout.Ajax.UI.HTMLEditor.Popups.SpecialCharacters());
                    bePreloaded.Add(new Obout.Ajax.UI.HTMLEditor.Popups.Icons());
                }
            }
        }

        /// <summary>
        /// Raises the Init event
        /// </summary>
        /// <param name="e">Event parameters</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Runs after base.OnInit, so it sees whatever the Preload and Demand collections
            // already hold; each listed instance is added to Preload only when no entry of its
            // exact type is present.
            foreach(Popups.Popup popup in bePreloaded)
            {
                // checkTypeInMarkup has a side effect: when it returns -1 it has also taken the
                // first same-typed entry out of Demand, so that popup type moves from on-demand to
                // preloaded.
                if(this.checkTypeInMarkup(popup.GetType()) < 0)
                {
                    Preload.Add(popup);
                }
            }
        }

        /// <summary>
        /// Check whether string representation of the given type exists in markup.
        /// </summary>
        /// <param name="type">Type object which string representation will be checked.</param>
        /// <returns>-1 if string representation doesn't exist in markup; index of requesed type - otherwise.</returns>
        private int checkTypeInMarkup(Type type)
        {
            // Types are compared with ==, so a subclass of a popup type counts as a different type
            // and does not stop the base type from being preloaded.
            int result = -1;
            for (int i = 0; i < Preload.Count; i++)
            {
                Obout.Ajax.UI.HTMLEditor.Popups.Popup item = Preload[i];
                if (type == item.GetType())
                {
                    result = i;
                    break;
                }
            }

            // Demand is searched only when Preload has no match, and the result stays -1 in that
            // case. Example: if Preload holds Icons at index 2, the method returns 2 and removes
            // nothing; if only Demand holds a ColorPickerPopup, that entry is removed and -1 is
            // returned.
            if (result < 0)
            {
                for (int i = 0; i < Demand.Count; i++)
                {
                    Obout.Ajax.UI.HTMLEditor.Popups.Popup item = Demand[i];
                    if (type == item.GetType())
                    {
                        // Breaking right after RemoveAt keeps the loop index valid; only the first
                        // matching entry is removed.
                        Demand.RemoveAt(i);
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets or sets define default add policy for Popups
        /// </summary>
        [DefaultValue(PopupHolderAddPolicy.Demand)]
        public override PopupHolderAddPolicy DefaultAddPolicy
        {
            get
            {
                // An unset view state entry reads as Demand, matching the DefaultValue attribute
                // so the designer does not persist the default.
                return this.ViewState["DefaultAddPolicy"] == null ? PopupHolderAddPolicy.Demand : (PopupHolderAddPolicy)this.ViewState["DefaultAddPolicy"];
            }
            set
            {
                this.ViewState["DefaultAddPolicy"] = value;
            }
        }
    }
}
