/*
 * Builds the lower toolbar of the HTML editor, where eight boolean switches decide which
 * predefined mode buttons, action buttons and text counters are added. Each switch is stored in
 * ViewState, so it survives postbacks, and falls back to its own default when it has never been
 * set. When child controls are created, CreateChildControls reads the switches, but only while
 * ButtonsTemplate is empty. It appends the matching button objects to PredefinedButtons in a fixed
 * order and then hands over to the base toolbar.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// A set of commands related to the editor
    /// </summary>
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.EditorBottomToolbar", "Obout.Ajax.UI.HTMLEditor.Front.Editor.js")]
    [ToolboxItem(false)]
    [RequiredScript(typeof(Toolbar))]
    public class EditorBottomToolbar : EditorToolbar
    {
        /// <summary>
        /// Class constructor.
        /// Inherits EditorToolbar class.
        /// </summary>
        public EditorBottomToolbar() { }

        /// <summary>
        /// Ensures that the child controls have been created.
        /// </summary>		
        public void EnsureChildControls()
        {
            // Control.EnsureChildControls is protected, so this public method hides it and exposes
            // it to outside callers. The base call runs CreateChildControls only if child controls
            // have not been created yet, so calling it repeatedly adds no duplicate buttons.
            base.EnsureChildControls();
        }

        ///<summary>
        ///Show 'Full screen' button [default false]
        ///</summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Show 'Full screen' button")]
        public virtual bool ShowFullScreenButton
        {
            get
            {
                // A missing key means the flag was never set, so the getter returns false,
                // matching the DefaultValue attribute. A stored value is unboxed to bool.
                return (ViewState["ShowFullScreenButton"] != null) ? (bool)ViewState["ShowFullScreenButton"]
                : false;
            }
            // Assigning false still writes an entry, which is then saved with the rest of the view
            // state.
            set { ViewState["ShowFullScreenButton"] = value; }
        }

        ///<summary>
        ///Show 'Html text' counter [default false]
        ///</summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Show 'Html text' counter")]
        public virtual bool ShowHtmlTextCounter
        {
            get
            {
                return (ViewState["ShowHtmlTextCounter"] != null) ? (bool)ViewState["ShowHtmlTextCounter"]
                : false;
            }
            set { ViewState["ShowHtmlTextCounter"] = value; }
        }

        ///<summary>
        ///Show 'Plain text' counter [default false]
        ///</summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Show 'Plain text' counter")]
        public virtual bool ShowPlainTextCounter
        {
            get
            {
                return (ViewState["ShowPlainTextCounter"] != null) ? (bool)ViewState["ShowPlainTextCounter"]
                : false;
            }
            set { ViewState["ShowPlainTextCounter"] = value; }
        }

        ///<summary>
        ///Show 'Design mode' button [default true]
        ///</summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Show 'Design mode' button")]
        public virtual bool ShowDesignButton
        {
            get
            {
                // Unlike the false-default switches, this one falls back to true, so the button
                // appears unless a page explicitly turns it off.
                return (ViewState["ShowDesignButton"] != null) ? (bool)ViewState["ShowDesignButton"]
                : true;
            }
            set { ViewState["ShowDesignButton"] = value; }
        }

        ///<summary>
        ///Show 'HTML text' button [default true]
        ///</summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Show 'HTML text' button")]
        public virtual bool ShowHtmlTextButton
        {
            get
            {
                // This switch also falls back to true when unset, like the Design button.
                return (ViewState["ShowHtmlTextButton"] != null) ? (bool)ViewState["ShowHtmlTextButton"]
                : true;
            }
            set { ViewState["ShowHtmlTextButton"] = value; }
        }

        ///<summary>
        ///Show 'Preview' button [default true]
        ///</summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Show 'Preview' button")]
        public virtual bool ShowPreviewButton
        {
            get
            {
                // Preview is the third switch that is on by default. With no switches set and no
                // template, the toolbar therefore gets exactly Design, HTML and Preview.
                return (ViewState["ShowPreviewButton"] != null) ? (bool)ViewState["ShowPreviewButton"]
                : true;
            }
            set { ViewState["ShowPreviewButton"] = value; }
        }

        ///<summary>
        ///Show 'Cancel' button [default false]
        ///</summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Show 'Cancel' button")]
        public virtual bool ShowCancelButton
        {
            get
            {
                return (ViewState["ShowCancelButton"] != null) ? (bool)ViewState["ShowCancelButton"]
                : false;
            }
            set { ViewState["ShowCancelButton"] = value; }
        }

        ///<summary>
        ///Show 'Submit' button [default false]
        ///</summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Show 'Submit' button")]
        public virtual bool ShowSubmitButton
        {
            get
            {
                return (ViewState["ShowSubmitButton"] != null) ? (bool)ViewState["ShowSubmitButton"]
                : false;
            }
            set { ViewState["ShowSubmitButton"] = value; }
        }

        /// <summary> 
        /// Creates child controls of a current control.  
        /// </summary> 		
        protected override void CreateChildControls()
        {
            // Each block requires both its switch and an empty ButtonsTemplate. A non-empty
            // template therefore suppresses all eight predefined entries, whatever the switches
            // say.
            if (this.ShowDesignButton && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                // Append order is the order of these blocks: Design, HTML, Preview, FullScreen,
                // Cancel, Submit, HTML counter, plain counter. For example, setting
                // ShowSubmitButton and ShowPlainTextCounter to true while leaving the others unset
                // yields Design, HTML, Preview, Submit, PlainTextCounter.
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.DesignMode());
            }

            if (this.ShowHtmlTextButton && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.HtmlMode());
            }

            if (this.ShowPreviewButton && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.PreviewMode());
            }

            if (this.ShowFullScreenButton && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.FullScreen());
            }

            if (this.ShowCancelButton && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.CancelButton());
            }

            if (this.ShowSubmitButton && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.SubmitButton());
            }

            // The two counters are appended last, after all the buttons.
            if (this.ShowHtmlTextCounter && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.HtmlTextCounter());
            }

            if (this.ShowPlainTextCounter && String.IsNullOrEmpty(this.ButtonsTemplate))
            {
                PredefinedButtons.Add(new Obout.Ajax.UI.HTMLEditor.ToolbarButton.PlainTextCounter());
            }

            // Runs only after every enabled predefined entry has been appended, so the base
            // implementation sees the complete PredefinedButtons list.
            base.CreateChildControls();
        }

        /// <summary>
        /// Sealed, so classes derived from this toolbar cannot replace the identifier.
        /// </summary>
        protected sealed override string ToolbarType
        {
            // Returns the same constant string on every call, whatever the state of the switches.
            get { return "oae_editor_bottomtoolbar"; }
        }
    }
}
