/*
 * Builds a box-button toolbar control, active only in Design mode, that shows a resource label
 * beside a read-only text input whose value is not set on the server. CreateChildControls places a
 * one-row, two-cell table into Content and keeps a reference to the input in a field. OnPreRender
 * writes the input's client id, and DescribeComponent hands the same id to the client component as
 * its "input" element. Text direction, the input's margin side and the float side all follow the
 * current UI culture.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton {

    using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
    using System.Web;

	#region server side control
	
	/// <summary>
	/// display the number of required html element for the document
	/// </summary>
	[ToolboxItem ( false )]
	[ParseChildren ( true )]
	[PersistChildren ( false )]
	[RequiredScript( typeof(CommonToolkitScripts) )]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.HtmlTextCounter", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
	public class HtmlTextCounter : BoxButton
	{
		/// <summary>
		/// Stays null until CreateChildControls runs, and both OnPreRender and DescribeComponent
		/// dereference it.
		/// </summary>
		private HtmlGenericControl input = null;
        public HtmlTextCounter()
		{}
		
		#region implement abstract methode
		/// <seealso cref="CommonButton#ActiveModesIds"/>
		public sealed override Collection<ActiveModeType> ActiveModes
		{
			get
			{ 
				return new Collection<ActiveModeType>{ActiveModeType.Design}; 
			}
		}
		
		/// <returns>
		/// true if ActiveModesIds is different than 0
		/// </returns>
		protected override bool DoooSerializeActiveModesIds()
		{
			return (ActiveModesIds != "0");
		}
		
		/// <summary>
		/// default tool tip used in case of ToolTip/Label == null
		/// </summary>
		public override string DefaultToolTip
		{
			get
			{
				return "";
			}
		}
		#endregion
		
		protected override void CreateChildControls()
		{
			// set the text direction of the counter
			if ( !IsDesign )
			{
				// Right-to-left requires both _rm.LanguageFound and an RTL UI culture. For
				// example, an RTL culture with LanguageFound false still gets "ltr".
				if ( _rm.LanguageFound && 
				System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft )
				{
					Style[HtmlTextWriterStyle.Direction] = "rtl";
				}
				else
				{
					Style[HtmlTextWriterStyle.Direction] = "ltr";
				}
			}
			
            Table t = new Table();
            // Spacing and padding are written as raw attributes, and margin and padding are
            // zeroed, so the table adds no space around the label and the input inside the box.
            t.Attributes.Add("cellspacing", "0");
            t.Attributes.Add("cellpadding", "0");
            t.Style[HtmlTextWriterStyle.Margin] = "0px";
            t.Style[HtmlTextWriterStyle.Padding] = "0px";
            t.Style[HtmlTextWriterStyle.Height]  = "100%";
            t.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent"; 
            
            TableRow row = new TableRow();
            t.Rows.Add(row);
            
            TableCell cell = new TableCell();
			row.Cells.Add(cell);
			cell.VerticalAlign = VerticalAlign.Middle;
			cell.HorizontalAlign = HorizontalAlign.Center;
			cell.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent";
			
            cell.CssClass = "counterlabel";
            // The label text comes from GetFromResource with the keys "Label" and "Html".
            cell.Controls.Add(new LiteralControl(GetFromResource ( "Label" , "Html" )));
            
            cell = new TableCell();
			row.Cells.Add(cell);
			cell.VerticalAlign = VerticalAlign.Middle;
			cell.HorizontalAlign = HorizontalAlign.Center;
			cell.Style[HtmlTextWriterStyle.BackgroundColor] = "transparent";
                        
            input = new HtmlGenericControl ( "input");
            // The 3px gap goes on the side that faces the label: a right margin in RTL and a left
            // margin otherwise. It uses the same condition as the direction setting above.
            if ( _rm.LanguageFound && 
                System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft )
			{
				input.Style[HtmlTextWriterStyle.MarginRight] = "3px";
			}
			else
			{
				input.Style[HtmlTextWriterStyle.MarginLeft] = "3px";
			}
            input.Attributes.Add("type","text");
            // The readonly attribute stops the user from typing into the counter box.
            input.Attributes.Add("readonly","readonly");
            input.Attributes.Add("class","counterinput");
                        
            cell.Controls.Add(input);

            // The table is added to Content before base.CreateChildControls runs, so the base
            // class sees the finished content.
            Content.Add( t );
            
            base.CreateChildControls();
		}
		
		protected override void OnPreRender ( System.EventArgs e )
		{
			// The id attribute is written only when ClientID is non-empty, so the rendered input
			// carries the same id that DescribeComponent sends to the client.
			if ( input.ClientID.Length > 0 )
			{
				input.Attributes.Add("id", input.ClientID);
			}
			
            Style[HtmlTextWriterStyle.Padding] = "1px";
			base.OnPreRender(e);
		}

		internal override void CreateChilds(DesignerWithMapPath designer)
		{
			// Clears Content before the base rebuild, so children from an earlier build are not
			// kept alongside the new ones.
			Content.Clear();
			base.CreateChilds(designer);
		}
		
		protected override void DescribeComponent ( ScriptComponentDescriptor descriptor )
		{
			// Registers the input's ClientID as the component's "input" element property before
			// the base class adds its own properties.
			descriptor.AddElementProperty ( "input", input.ClientID);
			base.DescribeComponent(descriptor);
		}

		protected override Style CreateControlStyle()
		{
            HtmlTextCounterStyle style = new HtmlTextCounterStyle(ViewState);
			return style;
		}
		
		private sealed class HtmlTextCounterStyle : Style
		{
			public HtmlTextCounterStyle (StateBag state) : base(state){}
			
			protected override void FillStyleAttributes ( CssStyleCollection attributes, System.Web.UI.IUrlResolutionService urlResolver )
			{
				base.FillStyleAttributes ( attributes, urlResolver );
				attributes.Add ( "cursor", "text" );
				attributes.Add ( "background-color", "transparent" );
				// Floats left in RTL cultures and right otherwise. Unlike the table's direction,
				// this ignores _rm.LanguageFound.
				attributes.Add ( "float", 
					(System.Threading.Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft ? "left" : "right")); 
			}
		}
	}
	#endregion

}
