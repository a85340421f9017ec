/*
 * Wraps a single tree node for events that concern only one node. The node stays settable after
 * construction.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.TreeView
{
	public sealed class NodeEventArgs
	{
		#region Variables
		private Node node;
		#endregion

		#region Constructor
		public NodeEventArgs(Node node)
		{
			this.Node = node;
		}
		#endregion

		#region Properties
		public Node Node
		{
			get
			{
				return node;
			}
			set
			{
				node = value;
			}
		}
		#endregion
	}
}
