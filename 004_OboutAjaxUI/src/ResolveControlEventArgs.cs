/*
 * Declares the handler signature for events that carry ResolveControlEventArgs, and the arguments:
 * the ID to resolve and the control a handler found for it.
 */
using System;
using System.Web.UI;

namespace Obout.Ajax.UI
{
	public delegate void ResolveControlEventHandler(object sender, ResolveControlEventArgs e);

	public class ResolveControlEventArgs : EventArgs
	{
		public ResolveControlEventArgs(string controlID)
		{
			ControlID = controlID;
		}

		public string ControlID { get; private set; }

		public Control Control { get; set; }
	}
}
