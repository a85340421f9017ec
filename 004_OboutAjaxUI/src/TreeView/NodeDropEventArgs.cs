/*
 * Carries the details of a tree node drop to event handlers: the dragged node, the node it landed
 * on and the control that received it. The constructor fixes all three, and they are read-only
 * afterwards. Handled is the only mutable member, so a handler can report back whether it dealt
 * with the drop.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.TreeView
{
	public sealed class NodeDropEventArgs
	{
		#region Variables

		private bool _handled;
		private Node _sourceNode;
		private Control _targetControl;
		private Node _targetNode;
		#endregion
		#region Constructor
		public NodeDropEventArgs(Node sourceNode, Node targetNode, Control targetControl)
		{
			_sourceNode = sourceNode;
			_targetNode = targetNode;
			_targetControl = targetControl;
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
		public Node SourceNode
		{
			get
			{
				return (_sourceNode);
			}
		}
		public Control TargetControl
		{
			get
			{
				return (_targetControl);
			}
		}
		public Node TargetNode
		{
			get
			{
				return (_targetNode);
			}
		}
		#endregion
	}
}
