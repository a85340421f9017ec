/*
 * Declares the handler signature for events that carry ResolveControlEventArgs, and the arguments
 * (nothing raises such an event: the class has no members).
 */
using System;
using System.Web.UI;

namespace Obout.Ajax.UI
{
	public delegate void ResolveControlEventHandler(object sender, ResolveControlEventArgs e);

	public class ResolveControlEventArgs : EventArgs
	{
	}
}
