/*
 * Carries a node text edit to handlers: the node and the proposed text, which the constructor
 * stores under NewValue. Both stay settable, so a handler may replace the node or rewrite the
 * text, and Handled lets it report that it dealt with the edit.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.TreeView
{
	public sealed class NodeEditingEventArgs
	{
		#region Variables
		private bool _handled;
		private string newValue;
		private Node node;
		#endregion

		#region Constructor
		public NodeEditingEventArgs(Node node, string newText)
		{
			this.Node = node;
			NewValue = newText;
		}
		#endregion

		#region Properties
		public bool Handled
		{
			get
			{
				return (_handled);
			}
			set
			{
				_handled = value;
			}
		}
		public string NewValue
		{
			get
			{
				return newValue;
			}
			set
			{
				newValue = value;
			}
		}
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
