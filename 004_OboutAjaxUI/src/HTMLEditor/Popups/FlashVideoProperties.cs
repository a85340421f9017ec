/*
 * Builds the Flash video dialog on top of the Flash properties dialog. It drops the inherited
 * loop, autoplay and background-colour controls and puts in video checkboxes (autoplay, repeat,
 * hide control) and a control base colour picker with a clear button, grouped in a second fieldset
 * below the base content. Controls are created lazily by their properties, placed during
 * OkCancelFillContent, and then registered by client name in DescribeComponent. A fixed player
 * URL, URL parameter name and extra parameters go to the client as properties, and BrowserType
 * chooses which GalleryManager backs the Browse button, so it must be set before Browse is first
 * read.
 */
using System;
using System.Drawing.Design;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using Obout.Ajax.UI.Common;
using System.Runtime;
using System.Windows.Forms;

namespace Obout.Ajax.UI.HTMLEditor.Popups
{
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Popups.FlashVideoProperties", "Obout.Ajax.UI.HTMLEditor.Popups.FlashVideoProperties.js")]
	[ToolboxItem(false)]
	[ParseChildren(true)]
	public class FlashVideoProperties : FlashProperties, IFlashVideoSupport
	{
		#region Fields

		private BrowseButton _Button;
		/// <summary>
		/// Assigned only when a BrowserType assignment succeeds; while it is null, Browse falls
		/// back to FlashVideoBrowseButton.
		/// </summary>
		private GalleryManager _galleryManager;
		private string _browserType = "";

		private HtmlGenericControl _MainProperties;
		private HtmlGenericControl _VideoProperties;
		
		private HtmlInputCheckBox _VideoLoop;
		private HtmlInputCheckBox _VideoAutoPlay;
		
		private PopupColorSelector _ControlBaseColor;
		/// <summary>
		/// Assigned only inside OkCancelFillContent, so it stays null until that runs;
		/// DescribeComponent checks for this.
		/// </summary>
		private UnformatButton ControlBaseColorClear;


		private HtmlInputCheckBox _HideControl;
		
		#endregion
		
		public FlashVideoProperties()
		{

		}

		[Category("Appearance")]
		[Description("Url of Flash Video Player")]
		[DefaultValue("")]
		[ExtenderControlProperty()]
		[ClientPropertyName("flvPlayerUrl")]
		public virtual string FlvPlayerUrl
		{
			get
			{
                // Resolved against the application root on each read; the path is fixed and has no
                // setter.
                return LocalResolveUrl("~/App_Obout/HTMLEditor/Scripts/flvplayer.swf");
			}
		}
		/// <summary>
		/// Lets FlvPlayerUrl be serialized only while IsRenderingScript is true; the two
		/// ShouldSerialize methods below apply the same rule to their properties.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFlvPlayerUrl()
		{
			return IsRenderingScript;
		}

		[Category("Appearance")]
		[ClientPropertyName("flvUrlParameter")]
		[ExtenderControlProperty()]
		[Description("Name of Flv Url parameter used in the Flash Video Player")]
		[DefaultValue("")]
		public virtual string FlvUrlParameter
		{
			get
			{
				return "sidurl";
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFlvUrlParameter()
		{
			return IsRenderingScript;
		}

		[Description("Name of Flv Url parameter used in the Flash Video Player")]
		[ClientPropertyName("flvAdditionalParameters")]
		[ExtenderControlProperty()]
		[DefaultValue("")]
		[Category("Appearance")]
		public virtual string FlvAdditionalParameters
		{
			get
			{
				return "&sidplay=0&sidrepeat=0";
				
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFlvAdditionalParameters()
		{
			return IsRenderingScript;
		}


		[Category("Apperance"),
		Description("Assembly-qualified type name of the browser that is called on 'Browse' button click, if empty then the default browser is used"),
		DefaultValue("")
		]
		public override string BrowserType
		{
			get
			{

				return _browserType;
			}
			set
			{
				// The name is stored before it is checked, so the field keeps the new value even
				// when a check below throws, while _galleryManager keeps its earlier instance.
				_browserType = value;
				if (String.IsNullOrEmpty(value))
				{
					_galleryManager = null;
					return;
				}
				Type t = null;
				try
				{
					// An unknown name gives null, handled below; a malformed name throws and is
					// rethrown with the name in the message.
					t = Type.GetType(value);
				}
				catch (Exception e)
				{
					throw new Exception("'" + value + "' type: " + e.Message);
				}
				if (t == null)
				{
					throw new Exception("'" + value + "' type is not found");
				}
				GalleryManager p = null;
				try
				{
					// Activator.CreateInstance needs a public parameterless constructor; the 'as'
					// cast yields null for a type that is not a GalleryManager, which gets its own
					// message.
					p = Activator.CreateInstance(t) as GalleryManager;
				}
				catch (Exception e)
				{
					throw new Exception("'" + value + "' type: " + e.Message);
				}
				if (p == null)
				{
					throw new Exception("'" + value + "' type is not inherited from 'Obout.Ajax.UI.HTMLEditor.Popups.GalleryManager'");
				}

				_galleryManager = p;

			}
		}




		#region UI

		#region Virtual

		protected override BrowseButton Browse
		{
			get
			{
				// Built once and cached, so a BrowserType set after this first read no longer
				// changes the button.
				if (_Button == null)
				{
					if (_galleryManager != null)
					{
						_Button = new CommonBrowseButton(this, _galleryManager);
						
					}
					else
					{
						_Button = new FlashVideoBrowseButton(this);
					}
					_Button.Style[HtmlTextWriterStyle.Width] = "70px";
				}
				return _Button;
			}
		}

		protected override HtmlGenericControl MainProperties
		{
			get
			{
				if (_MainProperties == null)
				{
					// The base fieldset is extended only once because the result is cached; the
					// legend title comes from GetTitle with the direct base of the runtime type
					// and the base class's DefaultTitle.
					_MainProperties = base.MainProperties;
					HtmlGenericControl l = new HtmlGenericControl("legend");
					l.Controls.Add(new LiteralControl("&nbsp;<b>" + GetTitle(GetType().BaseType, base.DefaultTitle) + "</b>&nbsp;"));
					_MainProperties.Controls.Add(l);

				}
				return _MainProperties;
			}
		}
		protected virtual HtmlGenericControl VideoProperties
		{
			get
			{
				if (_VideoProperties == null)
				{

					// Created once; OkCancelFillContent later adds the layout table into this
					// fieldset after its legend.
					_VideoProperties = new HtmlGenericControl("fieldset");
					
					_VideoProperties.Style[HtmlTextWriterStyle.MarginTop] = "5px";
					_VideoProperties.Style[HtmlTextWriterStyle.TextAlign] = "center";
					HtmlGenericControl l = new HtmlGenericControl("legend");
					l.Controls.Add(new LiteralControl("&nbsp;<b>" + GetField("VideoProperties", "Video properties") + "</b>&nbsp;"));
					_VideoProperties.Controls.Add(l);

				
				}

				return _VideoProperties;

			}
		}

		/// <summary>
		/// Returning null from these three overrides withholds the inherited background-colour,
		/// loop and autoplay controls, and the video-specific ones below take their place; this one
		/// is sealed, so subclasses cannot bring it back.
		/// </summary>
		protected sealed override PopupColorSelector FlashBackgroundColor
		{
			get
			{
				return null;
			}
		}

		protected override HtmlInputCheckBox Loop
		{
			get
			{
				return null;
			}
		}

		protected override HtmlInputCheckBox AutoPlay
		{
			get
			{
				return null;
			}
		}


		#endregion

		#region Virtual
		protected virtual HtmlInputCheckBox VideoLoop
		{
			get
			{
				if (_VideoLoop == null)
				{
					_VideoLoop = new HtmlInputCheckBox();
				}
				return _VideoLoop;
			}
		}

		protected virtual HtmlInputCheckBox VideoAutoPlay
		{
			get
			{
				if (_VideoAutoPlay == null)
				{
					_VideoAutoPlay = new HtmlInputCheckBox();
				}
				return _VideoAutoPlay;
			}
		}

		
		protected virtual HtmlInputCheckBox HideControl
		{
			get
			{
				if (_HideControl == null)
				{
					_HideControl = new HtmlInputCheckBox();
				}
				return _HideControl;
			}
		}
		
		
		
		protected virtual PopupColorSelector ControlBaseColor
		{
			get
			{
				if (_ControlBaseColor == null)
				{
					// Owned by this popup; 54px wide, with a localized "Not set" text and tooltip.
					_ControlBaseColor = new PopupColorSelector(this);
					_ControlBaseColor.Name = "controlBaseColor";
					_ControlBaseColor.Width = new Unit("54px");
					_ControlBaseColor.Text = GetField("ColorNotSet", "Not set");
					_ControlBaseColor.ToolTip = GetField("ControlBaseColor", "Tooltip", "Select control's base color");
					_ControlBaseColor.Style[HtmlTextWriterStyle.Cursor] = "pointer";
				}
				return _ControlBaseColor;
			}
		}



		protected override string DefaultTitle
		{
			get
			{
				return "Flash video properties";
			}
		}

		protected override void OkCancelFillContent()
		{
			// Base content is filled first, so InnerTable already holds its rows; the video
			// fieldset goes into a new row after them that spans three columns.
			base.OkCancelFillContent();
			if (VideoProperties != null) 
			{
				HtmlGenericControl l;
				TableRow r;
				TableCell c;
				TableRow row = new TableRow();
				InnerTable.Rows.Add(row);
				TableCell cell = new TableCell();
				cell.ColumnSpan = 3;
				row.Cells.Add(cell);
				cell.HorizontalAlign = HorizontalAlign.Left;
				cell.VerticalAlign = VerticalAlign.Middle;

				// t holds a single row with three top-aligned columns: autoplay and base colour,
				// then repeat, then hide control, each column with its own inner table.
				Table t = new Table();
				t.Attributes.Add("cellspacing", "0");
				t.Attributes.Add("cellpadding", "2");

				cell.Controls.Add(VideoProperties);

				VideoProperties.Controls.Add(t);

				TableRow o = new TableRow();
				t.Rows.Add(o);

				TableCell p = new TableCell();
				p.Style[HtmlTextWriterStyle.Height] = "100%";
				p.VerticalAlign = VerticalAlign.Top;
				o.Cells.Add(p);
				Table q = new Table();
				q.Style[HtmlTextWriterStyle.Margin] = "0px";
				q.Attributes.Add("cellspacing", "0");
				q.Attributes.Add("cellpadding", "2");
				p.Controls.Add(q);
				// Each group is skipped when its property returns null, so an override that
				// returns null removes that row and its label.
				if (VideoAutoPlay != null)
				{
				l = new HtmlGenericControl("span");
				l.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				r = new TableRow();
				q.Rows.Add(r);
				c = new TableCell();
				r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;
				c.Controls.Add(l);
				l.Controls.Add(new LiteralControl(GetField("VideoAutoPlay", "Autoplay")));
				l.Controls.Add(new LiteralControl(":"));
				c = new TableCell();
				r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;
				c.Controls.Add(VideoAutoPlay);
				}
				if (ControlBaseColor != null)
				{
				l = new HtmlGenericControl("span");
				l.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				r = new TableRow();
				q.Rows.Add(r);
				c = new TableCell();
				r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;
				c.Controls.Add(l);
				l.Controls.Add(new LiteralControl(GetField("ControlBaseColor", "Control's base color")));
				l.Controls.Add(new LiteralControl(": "));
				c.HorizontalAlign = HorizontalAlign.Left;
				c.VerticalAlign = VerticalAlign.Middle;
				c = new TableCell();
				c.HorizontalAlign = HorizontalAlign.Left;
				c.VerticalAlign = VerticalAlign.Middle;
				c.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				r.Cells.Add(c);
				// This nested table keeps the colour selector and its clear button side by side on
				// one line.
				Table s = new Table();
				s.Attributes.Add("cellspacing", "0");
				s.Attributes.Add("cellpadding", "0");
				c.Controls.Add(s);
				TableRow u = new TableRow();
				s.Rows.Add(u);
				TableCell v = new TableCell();
				v.HorizontalAlign = HorizontalAlign.Left;
				v.VerticalAlign = VerticalAlign.Middle;
				v.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				u.Cells.Add(v);
				ControlBaseColor.Style[HtmlTextWriterStyle.VerticalAlign] = "middle";
				v.Controls.Add(ControlBaseColor);
				v = new TableCell();
				v.HorizontalAlign = HorizontalAlign.Left;
				v.VerticalAlign = VerticalAlign.Middle;
				v.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				u.Cells.Add(v);
				// A new clear button is created on each call, and this is the only place the field
				// is assigned.
				ControlBaseColorClear = new UnformatButton();
				ControlBaseColorClear.Name = "controlBaseColorClear";
				ControlBaseColorClear.ToolTip = GetField("RemoveControlBaseColor","Tooltip", "Remove control's base color");
				v.Controls.Add(ControlBaseColorClear);
				}
				p = new TableCell();
				p.Style[HtmlTextWriterStyle.Height] = "100%";
				p.VerticalAlign = VerticalAlign.Top;
				o.Cells.Add(p);
				q = new Table();
				q.Style[HtmlTextWriterStyle.Margin] = "0px";
				q.Attributes.Add("cellspacing", "0");
				q.Attributes.Add("cellpadding", "2");
				p.Controls.Add(q);
				if (VideoLoop != null)
				{
				l = new HtmlGenericControl("span");
				l.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
				r = new TableRow();
				q.Rows.Add(r);
				c = new TableCell();
				r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;
				c.Controls.Add(l);
				l.Controls.Add(new LiteralControl(GetField("VideoRepeat", "Repeat")));
				l.Controls.Add(new LiteralControl(":"));
				c = new TableCell();
				r.Cells.Add(c);
				c.HorizontalAlign = HorizontalAlign.Left;
				c.Controls.Add(VideoLoop);
				}
				
				p = new TableCell();
				p.Style[HtmlTextWriterStyle.Height] = "100%";
				p.VerticalAlign = VerticalAlign.Top;
				o.Cells.Add(p);
				q = new Table();
				q.Style[HtmlTextWriterStyle.Margin] = "0px";
				q.Attributes.Add("cellspacing", "0");
				q.Attributes.Add("cellpadding", "2");
				p.Controls.Add(q);
				if (HideControl != null)
				{
					l = new HtmlGenericControl("span");
					l.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
					r = new TableRow();
					q.Rows.Add(r);
					c = new TableCell();
					r.Cells.Add(c);
					c.HorizontalAlign = HorizontalAlign.Left;
					c.Controls.Add(l);
					l.Controls.Add(new LiteralControl(GetField("HideControl", "Hide control")));
					l.Controls.Add(new LiteralControl(":"));
					c = new TableCell();
					r.Cells.Add(c);
					c.HorizontalAlign = HorizontalAlign.Left;
					c.Controls.Add(HideControl);
				}
			}
		}

		#endregion

		#endregion

		

		protected override void OnPreRender(EventArgs e)
		{

			// Reading ClientID makes each checkbox get its generated ID before base pre-render, so
			// the ClientID length checks in DescribeComponent see a value.
			if (VideoAutoPlay != null)
			{
				string x = VideoAutoPlay.ClientID;
			}
			if (VideoLoop != null)
			{
				string x = VideoLoop.ClientID;
			}
			if (HideControl != null)
			{
				string x = HideControl.ClientID;
			}
			
			
			
			base.OnPreRender(e);
		}



		protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
		{
			// Checkboxes are added as fields under the client names videoPlay, videoLoop and
			// hideControl; a control with an empty client ID is skipped.
			if (VideoAutoPlay != null && VideoAutoPlay.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("videoPlay", VideoAutoPlay));
			}
			if (VideoLoop != null && VideoLoop.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("videoLoop", VideoLoop));
			}
			if (HideControl != null && HideControl.ClientID.Length > 0)
			{
				RegisteredFields.Add(new RegisteredField("hideControl", HideControl));
			}
			
			// The colour selector and clear button are added as handlers, not fields; all entries
			// are in place before base.DescribeComponent runs.
			if (ControlBaseColor != null)
			{
				RegisteredHandlers.Add(new RegisteredField("controlBaseColor", ControlBaseColor));
			}
			if (ControlBaseColorClear != null)
			{
				RegisteredHandlers.Add(new RegisteredField("controlBaseColorClear", ControlBaseColorClear));
			}
			




			base.DescribeComponent(descriptor);
		}
	}
}
