using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	/// <summary>
	/// On fly popup
	/// </summary>
  	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.ContentOnFly", "Obout.Ajax.UI.HTMLEditor.Popups.PopupsCommon.js")]
	[ClientScriptResource(null, "Obout.Ajax.UI.HTMLEditor.Popups.Galleries.js")]
    [ToolboxItem(false)]
	[ParseChildren(true)]
	public abstract class ContentOnFly : OkCancelPopup, IContentOnFly
	{

		private int _contentHeight = 400;
		/// <summary>
		/// Height of the popup's content in pixels
		/// </summary>
		[Description("Height of the popup's content in pixels")]
		[DefaultValue(400)]
		[Category("Appearance")]
		public virtual int ContentHeight
		{
			get
			{
				return _contentHeight;
			}
			set
			{
				if (value > 100)
				{
					_contentHeight = value;
				}
			}
		}


        private HtmlGenericControl _Iframe;
        /// <summary>
        /// iframe element
        /// </summary>
		protected virtual HtmlGenericControl Iframe
        {
            get
            {
                if (_Iframe == null)
                {
                    _Iframe = new HtmlGenericControl("iframe");
                    _Iframe.Style[HtmlTextWriterStyle.Width] = "300px";
                    _Iframe.Style[HtmlTextWriterStyle.Height] = ContentHeight.ToString() + "px";
					_Iframe.Style[HtmlTextWriterStyle.BorderColor] = "Gray";
                    _Iframe.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
                    _Iframe.Style[HtmlTextWriterStyle.BorderWidth] = "1px";
					_Iframe.Style[HtmlTextWriterStyle.Padding] = "0px";
					_Iframe.Style[HtmlTextWriterStyle.Margin] = "0px";
					_Iframe.Style[HtmlTextWriterStyle.BackgroundColor] = "White";
					_Iframe.Attributes.Add("frameborder", "0");
                }
                return _Iframe;
            }
        }


		/// <summary>
		/// Is popup attached to some button
		/// </summary>
		protected override bool AttachedToButton
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Fills content
		/// </summary>
		protected override void OkCancelFillContent()
		{
            if (Iframe != null)
            {
                Content.Add(Iframe);
            }
		}


		/// <summary>
		/// On Fly content creating
		/// </summary>
		/// <param name="page"></param>
		/// <returns></returns>
        public abstract Control OnFly(Page page);

		/// <summary>
		/// On Fly content creating
		/// </summary>
		/// <param name="page"></param>
		/// <param name="galleryManager"></param>
		/// <returns></returns>
        public virtual Control OnFly(Page page, GalleryManager galleryManager)
        {
            return OnFly(page);
        }


		/// <summary>
		/// On PreRender
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			if (Iframe != null)
			{
                if (Iframe.ClientID != null && Iframe.ClientID.Length > 0)
				{
					Iframe.Attributes.Add("name", Iframe.ClientID);
				}
			}

			base.OnPreRender(e);
		}

		/// <summary>
        /// Adds properties and fields to javascript class
        /// </summary>
        /// <param name="descriptor">JS descriptor</param>
		protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
		{
			if (!IsDesign)
			{
				if (Iframe != null)
				{
					if (Iframe.ClientID != null && Iframe.ClientID.Length > 0)
					{
                        RegisteredFields.Add(new RegisteredField("iframe", Iframe));
					}
				}

				descriptor.AddProperty("className", this.GetType().AssemblyQualifiedName);
			}
			base.DescribeComponent(descriptor);
		}
	}
}
