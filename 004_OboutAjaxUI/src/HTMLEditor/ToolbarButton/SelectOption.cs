/*
 * A plain value and text pair. Both properties start as empty strings rather than null.
 */
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    public class SelectOption {
        private string _value = "";

        public string Value {
            get { return _value; }
            set { _value = value; }
        }

        private string _text = "";

        public string Text {
            get { return _text; }
            set { _text = value; }
        }
    }

}
