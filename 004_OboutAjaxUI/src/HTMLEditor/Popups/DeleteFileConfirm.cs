using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// This popup represents the delete-file confirmation window
	/// </summary>
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.DeleteFileConfirm",
		"Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ClientScriptResource(null, "Obout.Ajax.UI.HTMLEditor.Popups.Galleries.js")]
	[ParseChildren(true)]
	[ToolboxItem(false)]
    public class DeleteFileConfirm: OkCancelPopup
	{
		/// <summary>
		/// This popup needs to be called with a separate call to Show()
		/// </summary>
		protected sealed override bool AttachedToButton
		{
			get { return false; }
		}

		/// <summary>Gets the default title bar string</summary>
		protected override string DefaultTitle
		{
			get { return "Delete"; }
		}

		/// <summary>
		/// The source for the image that appears in the popup's main content
		/// </summary>
		[Category( "Appearance" )]
		[DefaultValue( "" )]
		[NotifyParentProperty( true )]
		public virtual string QuestionImage
		{
			get { return (string) (ViewState["QuestionImage"] ?? ""); }
			set { ViewState["QuestionImage"] = LocalResolveUrl( value ); }
		}
		/// <summary>
		/// Returns the resolved <b>QuestionImage</b> object
		/// </summary>
		protected string QuestionImageSrc
		{
			get
			{
				if( QuestionImage.Length > 0 )
					return QuestionImage;
				if( Page == null )
					return "";

				return Page.ClientScript.GetWebResourceUrl(
					typeof( DeleteFileConfirm ),
					"Obout.Ajax.UI.HTMLEditor.Images.question.gif" );
			}
		}

		/// <summary>
		/// Builds the main content of the popup: an image and a text displayed horizontally
		/// </summary>
		protected sealed override void OkCancelFillContent()
		{
			Table wrapper = new Table();
			wrapper.Attributes.Add( "cellspacing", "0" );
			wrapper.Attributes.Add( "cellpadding", "2" );
			Content.Add( wrapper );

			TableRow tr = new TableRow();
			wrapper.Rows.Add( tr );

			TableCell tc = new TableCell();
			tc.Style[HtmlTextWriterStyle.WhiteSpace] = "normal";
			tc.Style[HtmlTextWriterStyle.Width] = "50px";
			tc.VerticalAlign = VerticalAlign.Middle;
			tc.HorizontalAlign = HorizontalAlign.Center;
			tr.Cells.Add( tc );

			image = new Image();
			image.Attributes.Add( "alt", "" );
			tc.Controls.Add( image );

			tc = new TableCell();
			tc.Style[HtmlTextWriterStyle.WhiteSpace] = "normal";
			tr.Cells.Add( tc );
			tc.Style[HtmlTextWriterStyle.Width] = "200px";
			tc.Controls.Add( new LiteralControl(
				GetField( "Content", "Do you really want to delete this file?" ) ) );
		}

		/// <summary>
		///  Sets the necessary properties for the image
		/// </summary>
		/// <param name="e">The event data passed on to the base class</param>
		protected override void OnPreRender(EventArgs e)
		{
			if( Page != null && image != null )
				image.ImageUrl = QuestionImageSrc;

			base.OnPreRender( e );
		}

		private Image image;
	}
}
