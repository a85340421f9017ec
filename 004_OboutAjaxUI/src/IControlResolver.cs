/*
 * Contract for finding a Control from its ID string.
 */
using System.Web.UI;

namespace Obout.Ajax.UI
{
	public interface IControlResolver
	{
		Control ResolveControl(string controlID);
	}
}
