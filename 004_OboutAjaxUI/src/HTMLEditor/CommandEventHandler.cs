/*
 * Delegate type for void handlers that receive the WebControls CommandEventArgs.
 */
namespace Obout.Ajax.UI.HTMLEditor
{
    using System.Web.UI.WebControls;

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
}
