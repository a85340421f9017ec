/*
 * Describes how one level of tree nodes is built from data rows. Each display setting has a fixed
 * value and a companion property ending in Field that holds a data column name, and the class only
 * stores these strings and flags. All settings live in one StateBag that is created on first use,
 * so they take part in postback state through the IStateManager members. The owner must call
 * TrackViewState before any changes it wants saved. Values assigned before that point count as
 * initial state and are left out of SaveViewState unless SetDirty is called.
 */
using System;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.Design;

namespace Obout.Ajax.UI.TreeView
{
	/// <summary>
	/// Binding used for custom databinding of nodes.
	/// </summary>
	[AspNetHostingPermissionAttribute(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	[DefaultProperty("TextField")]
    public class NodeBinding : ICloneable, IDataSourceViewSchemaAccessor, IStateManager
	{
        /// <summary>
        /// Set once TrackViewState runs; the ViewState getter reads it so that a bag created after
        /// tracking began also tracks from the start.
        /// </summary>
        bool _isTrackingViewState;
        /// <summary>
        /// Stays null until some property is read or written, which lets SaveViewState return null
        /// for a binding nobody touched.
        /// </summary>
        StateBag _viewState;

        [DefaultValue(true), Category("DefaultProperties")]
        public bool AllowDrag
        {
            get
            {
                // A missing entry means the property was never assigned, so dragging defaults to
                // true; assigning false stores an explicit override that survives postback once
                // tracked.
                object o = ViewState["AllowDrag"];
                return (o == null ? true : (bool)o);
            }
            set
            {
                ViewState["AllowDrag"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string AllowDragField
        {
            get
            {
                // Unset column names read as string.Empty rather than null, so callers can test
                // them with a length or IsNullOrEmpty check without guarding against null; the
                // other string properties follow the same pattern.
                string s = (string)ViewState["AllowDragField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["AllowDragField"] = value;
            }
        }

        [DefaultValue(true), Category("DefaultProperties")]
        public bool AllowDrop
        {
            get
            {
                // Same default-true rule as AllowDrag: only an explicitly stored false turns
                // dropping off.
                object o = ViewState["AllowDrop"];
                return (o == null ? true : (bool)o);
            }
            set
            {
                ViewState["AllowDrop"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string AllowDropField
        {
            get
            {
                string s = (string)ViewState["AllowDropField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["AllowDropField"] = value;
            }
        }

        [Category("Data"), DefaultValue("")]
        public string DataMember
        {
            get
            {
                string s = (string)ViewState["DataMember"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["DataMember"] = value;
            }
        }

        [Category("Data"), DefaultValue("")]
        public string DataSourceColumnID
        {
            get
            {
                string s = (string)ViewState["DataSourceColumnID"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["DataSourceColumnID"] = value;
            }
        }

        [Category("Data"), DefaultValue("")]
        public string DataSourceColumnParentID
        {
            get
            {
                string s = (string)ViewState["DataSourceColumnParentID"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["DataSourceColumnParentID"] = value;
            }
        }

        [DefaultValue(false), Category("DefaultProperties")]
        public bool Expanded
        {
            get
            {
                // Absent entry means false; a stored value is unboxed directly, so only bools may
                // ever be written under this key.
                object o = ViewState["Expanded"];
                return (o == null ? false : (bool)o);
            }
            set
            {
                ViewState["Expanded"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string ExpandedField
        {
            get
            {
                string s = (string)ViewState["ExpandedField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["ExpandedField"] = value;
            }
        }

        [DefaultValue(NodeExpandMode.ClientSide), Category("DefaultProperties")]
        public NodeExpandMode ExpandMode
        {
            get
            {
                // The entry holds a boxed NodeExpandMode written by the setter, so the cast back
                // is exact; with nothing stored the default is ClientSide.
                object o = ViewState["ExpandMode"];
                return (o == null ? NodeExpandMode.ClientSide : (NodeExpandMode)o);
            }
            set
            {
                ViewState["ExpandMode"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings")]
        public string FormatString
        {
            get
            {
                string s = (string)ViewState["FormatString"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["FormatString"] = value;
            }
        }

        [UrlProperty, Category("DefaultProperties"), Editor(typeof(ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ImageUrl
        {
            get
            {
                // The attributes only steer the designer's URL editor; the getter returns the
                // stored string unchanged, with no resolution applied.
                string s = (string)ViewState["ImageUrl"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["ImageUrl"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string ImageUrlField
        {
            get
            {
                string s = (string)ViewState["ImageUrlField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["ImageUrlField"] = value;
            }
        }
        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string ClientIDField
        {
            get
            {
                string s = (string)ViewState["ClientIDField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["ClientIDField"] = value;
            }
        }

        [UrlProperty, Category("DefaultProperties"), Editor(typeof(UrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string NavigateUrl
        {
            get
            {
                string s = (string)ViewState["NavigateUrl"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["NavigateUrl"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string NavigateUrlField
        {
            get
            {
                string s = (string)ViewState["NavigateUrlField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["NavigateUrlField"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string Tooltip
        {
            get
            {
                string s = (string)ViewState["Tooltip"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["Tooltip"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string TooltipField
        {
            get
            {
                string s = (string)ViewState["TooltipField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["TooltipField"] = value;
            }
        }

        [DefaultValue(false), Category("DefaultProperties")]
        public bool Selected
        {
            get
            {
                // Absent entry means not selected; as with Expanded, only the setter writes this
                // key.
                object o = ViewState["Selected"];
                return (o == null ? false : (bool)o);
            }
            set
            {
                ViewState["Selected"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string SelectedField
        {
            get
            {
                string s = (string)ViewState["SelectedField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["SelectedField"] = value;
            }
        }

        [DefaultValue(NodeSelectMode.Select), Category("DefaultProperties")]
        public NodeSelectMode SelectMode
        {
            get
            {
                // With nothing stored, the select mode defaults to NodeSelectMode.Select.
                object o = ViewState["SelectMode"];
                return (o == null ? NodeSelectMode.Select : (NodeSelectMode)o);
            }
            set
            {
                ViewState["SelectMode"] = value;
            }
        }

        [Category("DefaultProperties"), DefaultValue("")]
        public string Text
        {
            get
            {
                // When no Text was set, this falls back to the stored Value. For example, Value =
                // "42" with no Text makes Text return "42", and only when both are missing is the
                // result empty. An explicitly stored empty Text is not null, so it does not fall
                // back.
                string s = (string)ViewState["Text"];
                if (s == null)
                {
                    s = (string)ViewState["Value"];
                    if (s == null)
                    {
                        return string.Empty;
                    }
                }
                return s;
            }
            set
            {
                ViewState["Text"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string TextField
        {
            get
            {
                string s = (string)ViewState["TextField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["TextField"] = value;
            }
        }

        [Category("DefaultProperties"), DefaultValue("")]
        public string Value
        {
            get
            {
                // ToString rather than a string cast, so any object restored into the Value slot
                // from saved state still reads as text.
                object o = ViewState["Value"];
                return (o == null ? string.Empty : o.ToString());
            }
            set
            {
                ViewState["Value"] = value;
            }
        }

        [DefaultValue(""), Category("Databindings"), TypeConverter(typeof(DataSourceViewSchemaConverter))]
        public string ValueField
        {
            get
            {
                string s = (string)ViewState["ValueField"];
                return (s == null ? string.Empty : s);
            }
            set
            {
                ViewState["ValueField"] = value;
            }
        }

        /// <summary>
        /// The designer's DataSourceViewSchemaConverter reads this schema to offer column names for
        /// the Field properties. It sits in the same bag as every other setting, so it is saved
        /// with them.
        /// </summary>
        object IDataSourceViewSchemaAccessor.DataSourceViewSchema
        {
            get
            {
                return ViewState["IDataSourceViewSchemaAccessor.DataSourceViewSchema"];
            }
            set
            {
                ViewState["IDataSourceViewSchemaAccessor.DataSourceViewSchema"] = value;
            }
        }

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return _isTrackingViewState;
            }
        }

        /// <summary>
        /// Lazily creates the bag. If tracking has already begun, the new bag is switched to
        /// tracking immediately so later assignments are marked dirty and saved.
        /// </summary>
        StateBag ViewState
        {
            get
            {
                if (_viewState == null)
                {
                    _viewState = new StateBag();
                    if (_isTrackingViewState)
                    {
                        ((IStateManager)_viewState).TrackViewState();
                    }
                }
                return _viewState;
            }
        }

        /// <summary>
        /// Builds the copy through the public setters on a binding that is not yet tracking, so the
        /// copied values become its initial state. Text is copied through its getter, so an
        /// original with Value "42" and no Text yields a copy whose Text is "42" while its Value
        /// stays empty. Properties not listed here keep their defaults in the copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return new NodeBinding
            {
                DataMember = DataMember,
                FormatString = FormatString,
                ImageUrl = ImageUrl,
                ImageUrlField = ImageUrlField,
                NavigateUrl = NavigateUrl,
                NavigateUrlField = NavigateUrlField,
                ExpandMode = ExpandMode,
                SelectMode = SelectMode,
                Text = Text,
                TextField = TextField,
                AllowDrag = AllowDrag,
                AllowDragField = AllowDragField,
                AllowDrop = AllowDrop,
                AllowDropField = AllowDropField,
                ClientIDField = ClientIDField
            };
        }

        void IStateManager.LoadViewState(object state)
        {
            // Null means nothing was saved for this binding, so the bag is not created just to
            // load nothing.
            if (state != null)
            {
                ((IStateManager)ViewState).LoadViewState(state);
            }
        }

        object IStateManager.SaveViewState()
        {
            // Returns null when the bag was never created, letting the owner store nothing for an
            // untouched binding.
            if (_viewState != null)
            {
                return ((IStateManager)_viewState).SaveViewState();
            }
            return null;
        }

        void IStateManager.TrackViewState()
        {
            // Recorded first so a bag created later by the ViewState getter also starts tracking;
            // an existing bag is switched on now.
            _isTrackingViewState = true;
            if (_viewState != null)
            {
                ((IStateManager)_viewState).TrackViewState();
            }
        }

        /// <summary>
        /// Marks every entry in the bag dirty, including values set before tracking, so the next
        /// SaveViewState writes all of them. The bag is created here if it does not exist yet.
        /// </summary>
        internal void SetDirty()
        {
            ViewState.SetDirty(true);
        }
     
    }
}
