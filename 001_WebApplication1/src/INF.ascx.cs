/*
 * Builds a panel holding a float-only text box and a label that shows the box's text,
 * HTML-encoded, after each change. The host must set SManager and UPanel before adding the
 * control, because OnInit reads them to register the box for asynchronous postbacks. TextChanged
 * then copies the text into the label and returns focus to the box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts; // Contains classes for creating and managing Web Parts. 

namespace WebApplication1
{
     public  class INF : System.Web.UI.WebControls.Panel
    {
        public System.Web.UI.WebControls.TextBox txtValu = new TextBox();
        public System.Web.UI.WebControls.Label lbl = new Label();
        //'''Must be recognized as WebControl(Not as UserControl)
        private ScriptManager sM;
        private UpdatePanel up;
        public UpdatePanel UPanel
        {
            get{
                return up;
            }
            set
            {
                up = value;
            }
        }
        public ScriptManager SManager
        {
            get
            {
                return sM;

            }
            set
            {
                sM = value;
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //'''For using UpdatePanel function
            txtValu.AutoPostBack = true;
            txtValu.Attributes.Add("runat", "server");
            txtValu.Attributes.Add("onkeypress", "return validateFloatKeyPress(this,event)");
            txtValu.TextChanged += new EventHandler(txtValu_TextChanged);
            // AutoPostBack posts each edit back, and registering the box with the ScriptManager
            // makes that an asynchronous postback; up is touched only when sM is set.
            if (sM != null)
            {
                sM.RegisterAsyncPostBackControl(txtValu);
                up.Update();
            }
            this.Controls.Add(txtValu);
            this.Controls.Add(lbl);
        }
        private void txtValu_TextChanged(object sender, EventArgs e)
        {
            lbl.Text = HttpUtility.HtmlEncode(txtValu.Text);

            txtValu.Focus();
        }
    }
}
