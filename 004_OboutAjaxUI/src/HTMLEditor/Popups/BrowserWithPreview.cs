/*
 * Extends the browse popup with a second iframe for previews, placed beside the popup's own Iframe
 * in a one-row, two-cell table. Derived classes produce the preview content through OnFlyPreview
 * and report size and info for a path and URL through GetWidthHeight and GetInfo. The preview
 * frame is named after the runtime type when it is created, renamed to its ClientID before
 * rendering, and registered for the client as iframepreview.
 */
using System;
using System.Collections.Generic;
using Obout.Ajax.UI.HTMLEditor.Popups;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
    /// <summary>
    /// Abstact base class for browsers with preview
    /// </summary>
    [ToolboxItem(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.BrowserWithPreview", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
    [ParseChildren(true)]
    public abstract class BrowserWithPreview : Browser, IPreview
    {
        protected BrowserWithPreview()
            : base()
        {
        }

        #region abstract

        public abstract Control OnFlyPreview(Page page, string parameter);

        public abstract bool GetWidthHeight(string path, string url, out string width, out string height);

        public abstract bool GetInfo(string path, string url, out string info);

        #endregion

        HtmlGenericControl _IframePreview;
        protected virtual HtmlGenericControl IframePreview
        {
            // Created on first access: 120px wide, with its height taken from ContentHeight at
            // that moment, so later changes to ContentHeight do not resize it.
            get
            {
                if (_IframePreview == null)
                {
                    _IframePreview = new HtmlGenericControl("iframe");
                    _IframePreview.Style[HtmlTextWriterStyle.Width] = "120px";
                    _IframePreview.Style[HtmlTextWriterStyle.Height] = ContentHeight.ToString() + "px";
                    _IframePreview.Style[HtmlTextWriterStyle.BorderColor] = "Gray";
                    _IframePreview.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
                    _IframePreview.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
                    _IframePreview.Style[HtmlTextWriterStyle.Padding] = "0px";
                    _IframePreview.Style[HtmlTextWriterStyle.Margin] = "0px";
                    _IframePreview.Style[HtmlTextWriterStyle.BackgroundColor] = "White";
                    _IframePreview.Attributes.Add("frameborder", "0");
                    _IframePreview.Attributes.Add("name", "preview_" + this.GetType().Name);
                }
                return _IframePreview;
            }
        }

        protected override void OkCancelFillContent()
        {
            base.OkCancelFillContent();
            // The base Iframe is removed from Content and re-added in the left cell, with the
            // preview in the right cell, so the two frames sit side by side. Cells are zero-padded
            // and borderless, and only the table's cellspacing of 2 separates them.
            if (IframePreview != null && Iframe != null)
            {
                Content.Remove(Iframe);

                Table contTable = new Table();
                Content.Add(contTable);
                contTable.Attributes.Add("cellspacing", "2");
                contTable.Attributes.Add("cellpadding", "0");

                TableRow trFrame = new TableRow();
                contTable.Rows.Add(trFrame);

                TableCell td = new TableCell();
                td.Style[HtmlTextWriterStyle.Padding] = "0px";
                td.Style[HtmlTextWriterStyle.Margin] = "0px";
                td.Style[HtmlTextWriterStyle.BorderWidth] = "0px";

                trFrame.Cells.Add(td);
                td.Controls.Add(Iframe);

                td = new TableCell();
                td.Style[HtmlTextWriterStyle.Padding] = "0px";
                td.Style[HtmlTextWriterStyle.Margin] = "0px";
                td.Style[HtmlTextWriterStyle.BorderWidth] = "0px";

                trFrame.Cells.Add(td);
                td.Controls.Add(IframePreview);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Replaces the name based on the type with the ClientID when one exists, before the
            // base pre-render runs.
            if (IframePreview != null && IframePreview.ClientID.Length > 0)
            {
                IframePreview.Attributes.Add("name", IframePreview.ClientID);
            }
            base.OnPreRender(e);
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            // Registered as iframepreview only outside design time and only with a non-empty
            // ClientID; the base class then registers its own hidden fields.
            if (!IsDesign && IframePreview != null)
            {
                if (IframePreview.ClientID.Length > 0)
                {
                    RegisteredFields.Add(new RegisteredField("iframepreview", IframePreview));
                }
            }

            base.DescribeComponent(descriptor);
        }
    }
}
