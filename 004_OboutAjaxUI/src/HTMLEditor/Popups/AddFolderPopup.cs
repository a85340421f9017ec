/*
 * Builds the server side of a popup that asks for a new folder's name, and passes an empty-name
 * message to the client script as emptyNameMessage. The text box is created lazily on first
 * access. OkCancelFillContent places it in a table in the popup content, and it is given its
 * client ID during prerender. When the component is described for the client, the box is
 * registered as the field "name".
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.AddFolderPopup", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ClientScriptResource(null, "Obout.Ajax.UI.HTMLEditor.Popups.Galleries.js")]
	[System.ComponentModel.ToolboxItem(false)]
	[ParseChildren(true)]
	public class AddFolderPopup : Obout.Ajax.UI.HTMLEditor.Popups.OkCancelPopup
	{
		private TextBox _NewName;

		#region Protected properties

		/// <summary>
		/// Sealed at false, so no subclass can make this popup attach to a button.
		/// </summary>
		protected override sealed bool AttachedToButton
		{
			get { return false; }
		}

		protected override string DefaultTitle
		{
			get { return "Add a new folder"; }
		}

		/// <summary>
		/// Created once, on first access, with a fixed size of 200 by 15 pixels. Because the getter
		/// is virtual, an override may return null, which is why every caller checks for null.
		/// </summary>
		protected virtual TextBox NewName
		{
			get
			{
				if (_NewName == null)
				{
					_NewName = new TextBox();
					_NewName.Style["width"] = "200px";
					_NewName.Style["height"] = "15px";
				}

				return _NewName;
			}
		}

		#endregion

		#region Properties

		[ExtenderControlProperty]
		[ClientPropertyName("emptyNameMessage")]
		[System.ComponentModel.Category("Appearance")]
		public string EmptyNameMessage
		{
			get
			{
				return GetFromResource("Message.EmptyName", "Name of the folder can not be empty");
			}
		}

		/// <summary>
		/// Follows the designer's ShouldSerialize naming pattern, so the message is serialized only
		/// while IsRenderingScript is true.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeEmptyNameMessage()
		{
			return IsRenderingScript;
		}

		#endregion

		#region Methods

		protected override void OkCancelFillContent()
		{
			Table t = new Table();
			t.Attributes.Add("cellspacing", "0");
			t.Attributes.Add("cellpadding", "2");

			Content.Add(t);

            // The table is already in Content, so if there is no text box it stays empty.
            if (NewName != null)
            {
                TableRow row = new TableRow();
                t.Rows.Add(row);

                TableCell cell = new TableCell();
                row.Cells.Add(cell);
                cell.Controls.Add(new LiteralControl(GetField("Name", "Name of the new folder")
                    ));
                cell.Controls.Add(new LiteralControl(": "));

                cell = new TableCell();
                row.Cells.Add(cell);
                cell.Controls.Add(NewName);
            }
		}

		protected override void OnPreRender(EventArgs e)
		{
			// Reading ClientID makes ASP.NET generate the text box's ID at this point; the value
			// itself is thrown away.
			if (NewName != null)
			{
				string unused = NewName.ClientID;
			}

			base.OnPreRender(e);
		}

		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			// The field is registered as "name" only when the box exists and has a non-empty
			// client ID.
			if (NewName != null && NewName.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("name", NewName));
			}

			base.DescribeComponent(descriptor);
		}

		#endregion
	}
}
