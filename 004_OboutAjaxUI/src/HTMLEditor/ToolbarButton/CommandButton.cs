/*
 * Defines CommandButton, a div-based toolbar button that passes a command name and argument to its
 * client component and shows plain text instead of an image. Its enabled modes come from three
 * view-state flags that all default to true. Its child controls are a single inner div holding the
 * text.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    #region Using directives

    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Collections.ObjectModel;
    #endregion

    /// <summary>
    /// Button which sends specified information to the server, but doesn't provides any functionality on client
    /// </summary>
    [
    RequiredScript(typeof(CommonToolkitScripts)),
    ClientScriptResource(
        "Obout.Ajax.UI.HTMLEditor.ToolbarButton.CommandButton",
        "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js"),
    ParseChildren(true),
    PersistChildren(false),
    ToolboxItem(false)
    ]
    public class CommandButton : CommonButton
    {
        #region Ctor
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommandButton() : base(HtmlTextWriterTag.Div)
        {
            CssClass = "oae_toolbar_command";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Command name be sent to server
        /// </summary>
        [
        Description("Command name be sent to server"),
        Category("Behavior"),
        DefaultValue(""),
        NotifyParentProperty(true)
        ]
        public virtual string CommandName
        {
            get
            {
                // An unset value reads as an empty string, so the client always receives a string
                // for commandName.
                return (string)(ViewState["CommandName"] ?? string.Empty);
            }
            set
            {
                ViewState["CommandName"] = value;
            }
        }

        /// <summary>
        /// Argument for the command be sent to server
        /// </summary>
        [
        Description("Argument for the command be sent to server"),
        Category("Behavior"),
        DefaultValue(""),
        NotifyParentProperty(true)
        ]
        public virtual string CommandArgument
        {
            get
            {
                // Same view-state pattern as CommandName: the value is an empty string until it is
                // set.
                return (string)(ViewState["CommandArgument"] ?? string.Empty);
            }
            set
            {
                ViewState["CommandArgument"] = value;
            }
        }

        /// <summary>
        /// Text of the button
        /// </summary>
        [
        Description("Text of the button"),
        Category("Appearance"),
        DefaultValue(""),
        NotifyParentProperty(true)
        ]
        public virtual string Text
        {
            get
            {
                // Read when child controls are created, so a change made after that point is not
                // shown unless the children are rebuilt.
                return (string)(ViewState["Text"] ?? string.Empty);
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        /// <summary>
        /// Whether to show this button in 'Design' mode
        /// </summary>
        [
        Description("Whether to show this button in 'Design' mode"),
        Category("Appearance"),
        DefaultValue(true),
        NotifyParentProperty(true)
        ]
        public virtual bool InDesignMode
        {
            get
            {
                // View state holds the flag only after it is set, and until then the mode counts
                // as enabled.
                return (bool)(ViewState["InDesignMode"] ?? true);
            }
            set
            {
                ViewState["InDesignMode"] = value;
            }
        }

        /// <summary>
        /// Whether to show this button in 'Html text' mode
        /// </summary>
        [
        Description("Whether to show this button in 'Html text' mode"),
        Category("Appearance"),
        DefaultValue(true),
        NotifyParentProperty(true)
        ]
        public virtual bool InHtmlTextMode
        {
            get
            {
                // Decides whether ActiveModes includes Html. It defaults to true when unset.
                return (bool)(ViewState["InHtmlTextMode"] ?? true);
            }
            set
            {
                ViewState["InHtmlTextMode"] = value;
            }
        }

        /// <summary>
        /// Whether to show this button in 'Preview' mode
        /// </summary>
        [
        Description("Whether to show this button in 'Preview' mode"),
        Category("Appearance"),
        DefaultValue(true),
        NotifyParentProperty(true)
        ]
        public virtual bool InPreviewMode
        {
            get
            {
                // Decides whether ActiveModes includes Preview. Like the other mode flags, it is
                // true until set.
                return (bool)(ViewState["InPreviewMode"] ?? true);
            }
            set
            {
                ViewState["InPreviewMode"] = value;
            }
        }

        /// <seealso cref="System.Web.UI.WebControls.WebControl.CssClass"/>
        [DefaultValue("oae_toolbar_group")]
        public override string CssClass
        {
            get
            {
                // Always returns this constant and ignores any assigned value, including the one
                // set in the constructor.
                return "oae_toolbar_command";
            }
        }

        #endregion

        #region Overriden properties

        #region ActiveModes

        /// <seealso cref="M:ToolbarButton.ActiveModes"/>
        public override Collection<ActiveModeType> ActiveModes
        {
            get
            {
                // Built fresh on each read from the three flags, in the order Design, Html,
                // Preview. For example, InHtmlTextMode set to false with the others unset gives
                // Design and Preview, and all three false gives an empty collection.
                Collection<ActiveModeType> l = new Collection<ActiveModeType>();
                if (InDesignMode) l.Add(ActiveModeType.Design);
                if (InHtmlTextMode) l.Add(ActiveModeType.Html);
                if (InPreviewMode) l.Add(ActiveModeType.Preview);
                return l;
            }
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

        #region DescribeComponent

        /// <summary>
        /// Adds the command name and argument first, then lets the base describe the rest of the
        /// component. Unset values go out as empty strings.
        /// </summary>
        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            descriptor.AddProperty("commandName", CommandName);
            descriptor.AddProperty("commandArgument", CommandArgument);
            
            base.DescribeComponent(descriptor);
        }
        #endregion


        #region CreateChildControls
        /// <seealso cref="System.Web.UI.Control.CreateChildControls"/>
        protected override void CreateChildControls()
        {
            // Clearing first keeps repeated child creation from stacking extra divs, and it makes
            // the inner div the only child so Controls[0] below refers to it.
            this.Controls.Clear();
            this.Controls.Add(new HtmlGenericControl("div"));
            // Wraps Text in a LiteralControl inside the inner div, using whatever value Text has
            // at this moment.
            this.Controls[0].Controls.Add(new LiteralControl(Text));
            base.CreateChildControls();
        }
        #endregion

        #endregion
    }
}
