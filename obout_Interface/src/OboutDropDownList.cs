using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Interface
{
    /// <summary>
    /// A drop-down list with a menu width, a style folder and a client-side change event.
    /// </summary>
    public class OboutDropDownList : DropDownList
    {
        private readonly OboutDropDownListClientSideEvents clientSideEvents = new OboutDropDownListClientSideEvents();

        public Unit MenuWidth
        {
            get
            {
                object obj = ViewState["MenuWidth"];
                return (obj == null) ? this.Width : (Unit)obj;
            }
            set
            {
                ViewState["MenuWidth"] = value;
            }
        }

        public string FolderStyle
        {
            get
            {
                object obj = ViewState["FolderStyle"];
                return (obj == null) ? String.Empty : (string)obj;
            }
            set
            {
                ViewState["FolderStyle"] = value;
            }
        }

        public OboutDropDownListClientSideEvents ClientSideEvents
        {
            get
            {
                return this.clientSideEvents;
            }
        }

        /// <summary>
        /// The OnSelectedIndexChanged expression yields the handler; it is called with the list
        /// (its options) and the selected index.
        /// </summary>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!String.IsNullOrEmpty(ClientSideEvents.OnSelectedIndexChanged))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, "var h=(" + ClientSideEvents.OnSelectedIndexChanged + ");if(typeof h=='function')h(this,this.selectedIndex);");
            }

            base.AddAttributesToRender(writer);
        }
    }

    public class OboutDropDownListClientSideEvents
    {
        public string OnSelectedIndexChanged { get; set; }
    }
}
