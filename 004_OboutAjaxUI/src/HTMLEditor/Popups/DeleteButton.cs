using System;
using System.Web.UI;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// Represents the button that calls the delete-file popup
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.DeleteButton",
		"Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ParseChildren(true)]
    [ToolboxItem(false)]
	[PersistChildren(false)]
	public class DeleteButton: PopupCallerImage
	{
		#region Object model

		/// <summary>
		/// Class constructor
		/// </summary>
		public DeleteButton(Popup ownerPopup): base( ownerPopup )
		{
		}

		/// <summary>
		/// The popup that is called by this object.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable( EditorBrowsableState.Never )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public sealed override Popup RelatedPopup
		{
			get
			{
				if( _relatedPopup == null )
					this._relatedPopup = new DeleteFileConfirm();

				return _relatedPopup;
			}
			internal set { _relatedPopup = value; }
		}
		private Popup _relatedPopup;

		#endregion

		#region Inherited properties

		/// <summary>
		/// Returns the name of the image corresponding to the object, which will be modified
		/// to match each state (Normal, MouseOver, Pressed, Disabled). Thus, if you set the
		/// <b>BaseImageName</b> to "abcd", the button must have the following images:
		///		abcdNormal.gif, abcdMouseOver.gif, abcdPressed.gif, abcdDisabled.gif.
		/// </summary>
		protected override string BaseImageName
		{
			get { return "DeleteButton"; }
		}

		/// <summary>
		/// Change some attributes before sending the control to the client browser
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			this.Attributes.Add( "align", "middle" );

			base.OnPreRender( e );
		}

		#endregion
	}
}
