/*
 * Holds five CSS class names for tree nodes in a StateBag so they survive postbacks through the
 * IStateManager cycle. Every getter reads its own key and turns a missing entry into an empty
 * string, matching the declared default. The bag is created only on first use, and tracking may be
 * switched on before or after that: whichever of the two happens second turns tracking on for the
 * bag. A style whose bag was never created saves null, so it adds nothing to the saved state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.Script.Serialization;

namespace Obout.Ajax.UI.TreeView
{
	[AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
	[TypeConverter(typeof(Obout.Ajax.UI.HTMLEditor.OboutInnerPropertyConverter))]
	public class NodeStyle : IStateManager
	{
		#region Private Fields
		private bool _isTrackingViewState;
		private StateBag _viewState;
		#endregion

		#region Public Properties
        [NotifyParentProperty(true)]
        [DefaultValue("")]
        [CssClassProperty]
		public string HoveredNodeCSS {
			get {
				string a = (string)ViewState["HoveredNodeCSS"];
				if (a != null) return a;
				return string.Empty;
			}
			set {
				ViewState["HoveredNodeCSS"] = value;
			}
		}
		[ScriptIgnore]
		[CssClassProperty]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
		public string NodeCSS {
			get {
				string a = (string)ViewState["NodeCSS"];
				if (a != null) return a;
				return string.Empty;
			}
			set {
				ViewState["NodeCSS"] = value;
			}
		}
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [CssClassProperty]
		public string SelectedNodeCSS {
			get{
				string a = (string)ViewState["SelectedNodeCSS"];
				if (a != null) return a;
				return string.Empty;
			}
			set {
				ViewState["SelectedNodeCSS"] = value;
			}
		}
        [NotifyParentProperty(true)]
        [CssClassProperty]
        [DefaultValue("")]
		public string TextContainerCSS {
			get {
				string a = (string)ViewState["TextContainerCSS"];
				if (a != null) return a;
				return string.Empty;
			}
			set {
				ViewState["TextContainerCSS"] = value;
			}
		}
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [CssClassProperty]
		[ScriptIgnore]
		public string SubNodeContainerCSS {
			get {
				string a = (string)ViewState["SubNodeContainerCSS"];
				if (a != null) return a;
				return string.Empty;
			}
			set {
				ViewState["SubNodeContainerCSS"] = value;
			}
		}
		#endregion

		#region IStateManager Members
		bool IStateManager.IsTrackingViewState
		{
			get { return this._isTrackingViewState; }
		}
		protected virtual StateBag ViewState {
			get {
				if (this._viewState == null) {
					// Passing false makes keys case-sensitive, so each property must use exactly
					// the spelling of its own key.
					this._viewState = new StateBag(false);
					// A bag created after tracking was switched on must start tracking at once.
					// Otherwise values set now would not be marked as changed and would be dropped
					// by the next save.
					if (this._isTrackingViewState) {
						((IStateManager)this._viewState).TrackViewState();
					}
				}
				return this._viewState;
			}
		}
		void IStateManager.LoadViewState(Object savedState)
		{
			// Null means nothing was saved last time, so no bag is created just to load nothing.
			if (savedState != null) {
				((IStateManager)ViewState).LoadViewState(savedState);
			}
		}

		Object IStateManager.SaveViewState()
		{

			object obj2 = null;
			if (this._viewState != null) {
				obj2 = ((IStateManager)this._viewState).SaveViewState();
			}
			return obj2;

		}

		void IStateManager.TrackViewState()
		{
			this._isTrackingViewState = true;

			if (this._viewState != null) {
				((IStateManager)this._viewState).TrackViewState();
			}
		}
		#endregion
		#region Internal Methods
		internal void SetDirty()
		{
			// Marks every entry as changed so the next save writes all of them, including values
			// set before tracking began.
			this._viewState.SetDirty(true);
		}
		#endregion
	}
}
