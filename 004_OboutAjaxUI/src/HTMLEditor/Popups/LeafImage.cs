/*
 * Pairs an image URL with the file extensions it applies to, given as one semicolon-separated
 * string such as "jpg;png". Both values default to empty strings, and the attributes let the
 * object be written as an inner markup property whose changes notify the parent control.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [TypeConverter(typeof(OboutInnerPropertyConverter))]
    public class LeafImage
    {
        #region url
        private string _Url = "";
		[Category("Appearance")]
        [DefaultValue("")]
        [Description("Image UR")]
        [NotifyParentProperty(true)]
        public string Url
        {
            get
            {
                return _Url;
            }
            set
            {
                _Url = value;
            }
        }
        #endregion
        #region extensions
        /// <summary>
        /// Kept exactly as given; nothing here splits or checks the list.
        /// </summary>
        private string _Extensions = "";
		[Category("Appearance")]
        [DefaultValue("")]
        [Description("Files extensions separated by semicolon")]
        [NotifyParentProperty(true)]
        public string Extensions
        {
            get
            {
                return _Extensions;
            }
            set
            {
                _Extensions = value;
            }
        }
        #endregion
    }
}
