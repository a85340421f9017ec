/*
 * Contract for saving and loading state as one string, with a flag that says whether this is
 * supported.
 */
namespace Obout.Ajax.UI
{
	public interface IClientStateManager 
	{
		bool SupportsClientState { get; }
		void LoadClientState(string clientState);
		string SaveClientState();
	}
}
