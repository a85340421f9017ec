/*
 * Reuses the ordered-list dialog for bulleted lists by overriding its hooks: a narrower select
 * offering CSS bullet styles, no Start box, and UL as the tag name sent to the client.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    [ToolboxItem(false), ParseChildren(true)]
    public class BulletedListProperties : OrderedListProperties
    {
        #region Components

        HtmlSelect _ListType;
        
        #endregion

        #region Constructor

        public BulletedListProperties()
        {
        }

        #endregion

        #region Modified Properties

        /// <summary>
        /// Replaces the ordered numbering styles with the list-style-type keywords circle, disc and
        /// square, after the empty-valued Not set item. The width argument here is 100px, against
        /// 200px in the base class.
        /// </summary>
        protected override HtmlSelect ListType
        {
            get
            {
                if (_ListType == null)
                {
                    _ListType = new HtmlSelect();

                    _ListType.Style["width"] = GetField("ListType", "FieldWidth", "100px");

                    _ListType.Items.Add(new ListItem(GetField("ListType", "NotSet", "Not set"), ""));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "Circle", "Circle"), "circle"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "Disc", "Disc"), "disc"));
                    _ListType.Items.Add(new ListItem(GetField("ListType", "Square", "Square"), "square"));
                }
                return _ListType;
            }
        }

        /// <summary>
        /// Null makes the base OkCancelFillContent skip the Start row and DescribeComponent skip
        /// registering it, which fits UL having no start attribute.
        /// </summary>
        protected override TextBox Start
        {
            get
            {
                return null;
            }
        }

        protected override string ListTagName
        {
            get { return "UL"; }
        }

        protected override string DefaultTitle
        {
            get { return "Bulleted List properties"; }
        }

        #endregion
    }
}
