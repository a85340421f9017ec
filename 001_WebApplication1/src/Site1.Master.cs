/*
 * Code-behind for the site master page; its Page_Load handler runs no code.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1
{
    public partial class Site1 : System.Web.UI.MasterPage
    {
       protected void Page_Load(object sender, EventArgs e)
        {

        }
}
}
