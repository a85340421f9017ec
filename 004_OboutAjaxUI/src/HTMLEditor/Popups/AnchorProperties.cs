/*
 * Builds the server side of a popup for editing an anchor's name, and passes two validation
 * messages to the client script: emptyNameMessage and duplicateNameMessage. The name text box is
 * created lazily. OkCancelFillContent puts it in a labelled table row, and its client ID is forced
 * during prerender. When the component is described, the box is registered as the field
 * "anchorName" before the base class describes the rest.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[System.ComponentModel.ToolboxItem(false)]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.AnchorProperties", "Obout.Ajax.UI.HTMLEditor.Popups.AnchorProperties.js")]
	[ParseChildren(true)]
	public class AnchorProperties : OkCancelPopup
	{
		private TextBox _AnchorName;

		#region Protected properties

		/// <summary>
		/// Created once, on first access: 100 pixels wide, with browser input limited to 255
		/// characters. Because the getter is virtual and an override may return null, each use
		/// checks for null.
		/// </summary>
		protected virtual TextBox AnchorName
		{
			get
			{
				if (_AnchorName == null)
				{
					_AnchorName = new TextBox();
					_AnchorName.Style["width"] = "100px";
					_AnchorName.MaxLength = 255;
				}

				return _AnchorName;
			}
		}

		/// <summary>
		/// Sealed at false, so subclasses cannot attach this popup to a button.
		/// </summary>
		protected override sealed bool AttachedToButton
		{
			get { return false; }
		}

		protected override string DefaultTitle
		{
			get { return "Anchor properties"; }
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
				return GetFromResource("Message.EmptyName", "Name can not be empty");
			}
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeEmptyNameMessage()
		{
			return IsRenderingScript;
		}

		/// <summary>
		/// Like EmptyNameMessage, this message goes to the client script, here as
		/// duplicateNameMessage, and is serialized only while IsRenderingScript is true.
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("duplicateNameMessage")]
		[System.ComponentModel.Category("Appearance")]
		public string DuplicateNameMessage
		{
			get
			{
				return GetFromResource("Message.DuplicateName", "Duplicate anchor's name");
			}
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeDuplicateNameMessage()
		{
			return IsRenderingScript;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds one row: the left cell holds the label in a span, followed by a colon, and the
		/// right cell holds the text box. The table is added to Content even when AnchorName is
		/// null, in which case it has no rows.
		/// </summary>
		protected override void OkCancelFillContent()
		{
			Table t = new Table();
			t.Attributes.Add("cellspacing", "0");
			t.Attributes.Add("cellpadding", "2");

            if (AnchorName != null) {
                TableRow r = new TableRow();
                t.Rows.Add(r);

                HtmlGenericControl span;

                TableCell c = new TableCell();
                r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;

                span = new HtmlGenericControl("span");
                c.Controls.Add(span);

                span.Controls.Add(new LiteralControl(
                    GetField("Name", "Anchor name")
                    ));
                c.Controls.Add(new LiteralControl(":"));

                c = new TableCell();
                r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;

                c.Controls.Add(AnchorName);
            }

			Content.Add(t);
		}

		protected override void OnPreRender(EventArgs e)
		{
            if (AnchorName != null)
            {
                // Reading ClientID makes ASP.NET generate the control's ID now; the string is
                // discarded.
                string unused = AnchorName.ClientID;
            }

			base.OnPreRender(e);
		}

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // The field is registered as "anchorName" only if the box exists and has a non-empty
            // client ID.
            if (AnchorName != null && AnchorName.ClientID.Length > 0)
            {
                RegisteredFields.Add(new RegisteredField("anchorName", AnchorName));
            }

            base.DescribeComponent(descriptor);
        }
		#endregion
	}
}
