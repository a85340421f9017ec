/*
 * On every request, creates four INF panels and fifty ItemDetailC rows inside pnl and wires each
 * one to the page's ScriptManager and UpdatePanel. Button1 reads back the INF labels and writes
 * them into the response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1
{
    public partial class WebForm1 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The controls are recreated on every request, including postbacks, with the same IDs,
            // so posted text and TextChanged events reach them.
            GenerateControls1();
            GenerateControls2();
        }
        private void GenerateControls1()
        { 
            //'''For INF Usercontrol

            for (int i = 0; i < 4; i++)
            {
                INF ucl=new  INF();
                ucl.ID = "inf" + i.ToString();
                // SManager and UPanel must be set before Controls.Add, because adding the control
                // runs its OnInit immediately.
                ucl.SManager = ScriptManager1;
                ucl.UPanel = upnl;
                pnl.Controls.Add(ucl);
            }
        }
        private void GenerateControls2()
        {
            //'''For ItemDetailCUsercontrol
            for (int i = 0; i < 50; i++)
            {
                ItemDetailC  ucl = new ItemDetailC();
                ucl.ID = "idetail" + i.ToString();
                ucl.txtSelectedQty.Width = new Unit("20px");
                ucl.lblItemName.Text = "Long Item Name"; 
                ucl.lblItemRate.Text = "10";
                ucl.SManager = ScriptManager1;
                ucl.UPanel = upnl;
                pnl.Controls.Add(ucl);
            }
        }

        private void FindControls1()
        {
            string d = null;
            for (int i = 0; i < 4; i++)
            {
                INF lbl = (INF)pnl.FindControl("inf" + (i).ToString());
                d += lbl.lbl.Text;
            }
            Response.Write(d);
        }
        protected void Button1_Click(object sender, EventArgs e)
        {
            FindControls1();
        }

        protected void Button2_Click(object sender, EventArgs e)
        {
        }
    }
}
