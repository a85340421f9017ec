/*
 * Holds the names of client-side handlers for a list box and writes them out as a script object
 * literal. Each of the four properties keeps its value in the inherited ViewState under its own
 * name and reads back an empty string when nothing was set, so unset and empty look the same.
 * SerializeToJSON emits only the non-empty handlers. ListBoxClientSideEventsConverter, tied to
 * this class by the TypeConverter attribute, handles designer editing and string parsing.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using Obout.Interface;
using Obout.ListBox.Design;

namespace Obout.ListBox
{
    /// <summary>
    /// The attribute makes designers and the markup parser use ListBoxClientSideEventsConverter for
    /// this type.
    /// </summary>
    [TypeConverter(typeof(ListBoxClientSideEventsConverter))]
    public class ListBoxClientSideEvents: OboutPersistentObject
    {
        #region Public properties
        /// <summary>
        /// Client-side function to be executed when the control loses the focus
        /// </summary>
        [Description("Client-side function to be executed when the control loses the focus.")]
        [DefaultValue("")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnBlur
        {
            get
            {
                // A missing key gives "", which matches DefaultValue, so the designer treats the
                // property as unset and does not persist it.
                object o = ViewState["OnBlur"];
                if (o != null)
                    return (string)o;

                return "";
            }
            set
            {
                ViewState["OnBlur"] = value;
            }
        }

        /// <summary>
        /// Client-side function to be executed when the control receives the focus
        /// </summary>
        [Description("Client-side function to be executed when the control receives the focus.")]
        [DefaultValue("")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnFocus
        {
            get
            {
                object o = ViewState["OnFocus"];
                if (o != null)
                    return (string)o;
                return "";
            }
            set
            {
                ViewState["OnFocus"] = value;
            }
        }

        /// <summary>
        /// Client-side function to be executed when an item is clicked
        /// </summary>
        [Description("Client-side function to be executed when an item is clicked.")]
        [DefaultValue("")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnItemClick
        {
            get
            {
                object o = ViewState["OnItemClick"];
                if (o != null)
                    return (string)o;

                return "";
            }
            set
            {
                ViewState["OnItemClick"] = value;
            }
        }

        /// <summary>
        /// Client-side function to be executed after the selected index is changed
        /// </summary>
        [Description("Client-side function to be executed after the selected index is changed.")]
        [DefaultValue("")]
        [Category("Client-Side Events")]
        [Bindable(true)]
        public string OnSelectedIndexChanged
        {
            get
            {
                object o = ViewState["OnSelectedIndexChanged"];
                if (o != null)
                    return (string)o;

                return "";
            }
            set
            {
                ViewState["OnSelectedIndexChanged"] = value;
            }
        }
        #endregion

        #region Polymorphic functions

        /// <summary>
        /// Values are appended unquoted, so each one is emitted as raw script such as a function
        /// name, while the keys are single-quoted. With OnBlur "f1" and OnItemClick "f2", the
        /// builder holds "'OnBlur':f1,'OnItemClick':f2,", the trailing comma is cut, and the result
        /// is "{'OnBlur':f1,'OnItemClick':f2}". With nothing set, the result is "{}". The method is
        /// virtual, so a subclass can add entries.
        /// </summary>
        public virtual string SerializeToJSON()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (string.IsNullOrEmpty(this.OnBlur) == false)
            {
                sb.Append("'OnBlur':" + this.OnBlur + ",");
            }
            if (string.IsNullOrEmpty(this.OnFocus) == false)
            {
                sb.Append("'OnFocus':" + this.OnFocus + ",");
            }
            if (string.IsNullOrEmpty(this.OnItemClick) == false)
            {
                sb.Append("'OnItemClick':" + this.OnItemClick + ",");
            }
            if (string.IsNullOrEmpty(this.OnSelectedIndexChanged) == false)
            {
                sb.Append("'OnSelectedIndexChanged':" + this.OnSelectedIndexChanged + ",");
            }
            string ret = sb.ToString();
            if (string.IsNullOrEmpty(ret) == false)
            {
                // Every appended entry ends in a comma, so dropping the last character removes
                // only the comma after the final entry.
                ret = ret.Substring(0, ret.Length - 1);
            }
            return "{" + ret + "}";
        }

        #endregion
    }
}
