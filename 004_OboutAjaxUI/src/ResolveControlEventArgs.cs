/*
 * Declares the handler signature for events that carry ResolveControlEventArgs.
 */
using System.Web.UI;

namespace Obout.Ajax.UI
{
	public delegate void ResolveControlEventHandler(object sender, ResolveControlEventArgs e);
}
