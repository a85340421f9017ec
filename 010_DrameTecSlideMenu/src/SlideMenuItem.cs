/*
 * A base menu item control that stores its display and link settings in ViewState, so they persist
 * across postbacks. It raises Click when ASP.NET routes a postback event to it, and it counts how
 * many handlers have been attached. Events bubbling up from child controls stop at this item. When
 * rendered, it writes InnerHtml raw before any child controls. Subclasses set _itemType in their
 * constructors, as Child does.
 */
using System;
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web;
using System.Drawing.Design;
using System.Web.UI.Design;

namespace DrameTec.SlideMenu
{
    [ToolboxItem(false)]
    public abstract class SlideMenuItem : Control, IPostBackEventHandler, INamingContainer
    {
        /// <summary>
        /// Incremented on every add and never decremented on remove, so two adds followed by one
        /// remove still leave 2.
        /// </summary>
        internal int _eventCount = 0;
        /// <summary>
        /// Stays 0 until a subclass constructor assigns a SlideMenuItemType value.
        /// </summary>
        internal int _itemType = 0;

        #region events
        /// <summary>
        /// The key under which Click handlers are stored in the control's Events list; it works by
        /// object identity, so one static instance serves every item.
        /// </summary>
        public static readonly object EventClick = new object();
        public event ClickEventHandler Click
        {
            add
            {
                Events.AddHandler(EventClick, value);
                _eventCount++;
            }
            remove
            {
                Events.RemoveHandler(EventClick, value);
            }
        }
        #endregion
        protected virtual void OnClick(System.EventArgs e)
        {
            // Events returns the combined delegate of all attached handlers, or null when none
            // remain.
            ClickEventHandler clickHandler = (ClickEventHandler)Events[EventClick];
            if (clickHandler != null) clickHandler(this, e);
        }

        #region IPostBackEventHandler Members
        /// <summary>
        /// The argument is ignored, so any postback routed to this control raises Click with
        /// EventArgs.Empty.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            OnClick(System.EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Returning true marks bubbled events as handled, so events from child controls go no
        /// further up than this item.
        /// </summary>
        protected override bool OnBubbleEvent(object sender, EventArgs e)
        {
            return true;
        }

        #region public properties
        [
        Category("Behavior"),
        Description("Text or any client side code to display."),
        Bindable(true),
        DefaultValue("")
        ]
        public string InnerHtml
        {
            get
            {
                // The cast yields null when the key was never set, and the getter maps that to an
                // empty string; assigning null therefore reads back as empty. The other string
                // properties follow the same pattern.
                String s = (String)ViewState["InnerHTML"];
                return ((s == null) ? string.Empty : s);
            }

            set
            {
                ViewState["InnerHTML"] = value;
            }

        }

        [
        Category("Behavior"),
        Description("URL to open when user clicks."),
        Bindable(true),
        DefaultValue(""),
        Editor(typeof(UrlEditor), typeof(UITypeEditor))
        ]
        public string Url
        {
            get
            {
                String s = (String)ViewState["Url"];
                return ((s == null) ? string.Empty : s);
            }

            set
            {
                ViewState["Url"] = value;
            }

        }

        [
        Category("Behavior"),
        Description("Client side code to run when user clicks."),
        Bindable(true),
        DefaultValue(""),
        ]
        public string OnClientClick
        {
            get
            {
                String s = (String)ViewState["OnClientClick"];
                return ((s == null) ? string.Empty : s);
            }

            set
            {
                ViewState["OnClientClick"] = value;
            }

        }


        [
        Category("Behavior"),
        Description("URL target frame name."),
        Bindable(true),
        DefaultValue("")
        ]
        public string UrlTarget
        {
            get
            {
                String s = (String)ViewState["UrlTarget"];
                return ((s == null) ? string.Empty : s);
            }

            set
            {
                ViewState["UrlTarget"] = value;
            }

        }

        [
        Category("Behavior"),
        Description("Title for the URL."),
        Bindable(true),
        DefaultValue("")
        ]
        public string UrlTitle
        {
            get
            {
                String s = (String)ViewState["UrlTitle"];
                return ((s == null) ? string.Empty : s);
            }

            set
            {
                ViewState["UrlTitle"] = value;
            }

        }
        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            // An empty string writes nothing; any other value is written without HTML encoding.
            if (InnerHtml != string.Empty)
            {
                writer.Write(InnerHtml);
            }
            // Renders any child controls after the InnerHtml text.
            base.Render(writer);
        }
    }
}
