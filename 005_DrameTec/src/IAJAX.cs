/*
 * Declares the callback host contract, two delegates for before and after a panel update (only the
 * first returns a bool), and four explicitly numbered panel render modes.
 */
namespace DrameTec
{
    internal interface IAJAX
	{
		bool IsCallback
		{
			get;
		}
        bool IsUpdateAllPanels
        {
            get;
        }

        object[] parseForElements(string content, bool replace, bool addPlaceHolders);

        ScriptResponse GetNewScriptResponse(bool keepLast);
    }

	public delegate bool OnBeforePanelUpdate(string PanelId, string UpdateContainer);
	public delegate void OnPanelUpdate(string PanelId, string UpdateContainer);

	public enum CallbackPanelRenderMethod
	{
		Always = 0,
		OnCallback = 1,
        OnExplicitRequest = 2,
		OnExplicitRequestAndPageLoad = 3
	}
}
