/*
 * Declares the handler signature for click events: a sender plus plain EventArgs.
 */
using System;
using System.Resources;
using System.Timers;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;

namespace DrameTec.SlideMenu
{
    public delegate void ClickEventHandler(object sender, EventArgs e);
}
