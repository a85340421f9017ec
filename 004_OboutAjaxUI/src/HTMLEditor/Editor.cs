/*
 * Server control for an HTML editor that renders a div holding a three-row table: a top toolbar
 * row, an edit panel row and a bottom toolbar row, optionally wrapped beside a quick formatting
 * panel. OnInit builds the table and hooks popup events, CreateChildControls places the parts,
 * hands them one shared localization reader and resolves the popup holder, and OnPreRender hides
 * empty or disabled toolbar rows. Popups raised by the toolbars, the edit panel and its context
 * menu pass through OnPopupsAdded into a single PopupHolder, either created here or found through
 * PopupHolderID. DescribeComponent passes the client IDs of the parts still shown to the client
 * script component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using Obout.Ajax.UI.HTMLEditor;
using Obout.Ajax.UI.HTMLEditor.ContextMenu;

namespace Obout.Ajax.UI.HTMLEditor {
	/// <summary>
	/// Validators read the Content property; the numbered RequiredScript entries give the load
	/// order of the popup holder, toolbar, context menu and edit panel scripts.
	/// </summary>
	[ValidationProperty("Content")]
	[ParseChildren(true)]
	[PersistChildren(false)]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[RequiredScript(typeof(PopupHolder), 0)]
	[RequiredScript(typeof(Toolbar), 1)]
	[RequiredScript(typeof(ContextMenu.ContextMenu), 2)]
	[RequiredScript(typeof(EditPanel), 3)]
	[ClientCssResource("Obout.Ajax.UI.HTMLEditor.Front.Editor.css")]
	[ClientScriptResource("Obout.Ajax.UI.HTMLEditor.Editor", "Obout.Ajax.UI.HTMLEditor.Front.Editor.js")]
	[Designer(typeof(EditorDesigner))]
	[ToolboxData("<{0}:Editor Width=\"100%\" Height=\"300px\" runat=\"server\"></{0}:Editor>")]
	public class Editor : ScriptControlBase, IPopupsHandler {
		#region class EditorStyle

		/// <summary>
		/// Style that drops height and width from the rendered style attributes;
		/// CreateChildControls puts Height and Width on the inner table instead, so the outer div
		/// does not carry them as well.
		/// </summary>
		private sealed class EditorStyle : Style {
			public EditorStyle(StateBag state)
				: base(state) {
			}

			protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver) {
				base.FillStyleAttributes(attributes, urlResolver);
				attributes.Remove(HtmlTextWriterStyle.Height);
				attributes.Remove(HtmlTextWriterStyle.Width);
			}
		}

		#endregion

		#region fields

		#region protected

		/// <summary>
		/// Toolbars reported to the client component; both are set in CreateChildControls and reset
		/// to null in OnPreRender when their row is hidden.
		/// </summary>
		Toolbar _topToolbarForClient = null;
		Toolbar _bottomToolbarForClient = null;
		/// <summary>
		/// Cells and rows of the layout table made in OnInit; _quickFormattingCell is only created
		/// on the design-mode path.
		/// </summary>
		TableCell _editPanelCell, _topToolbarCell, _quickFormattingCell, _bottomToolbarCell;
		TableRow _topToolbarRow, _bottomToolbarRow;
		Table mainTable;
		#endregion
		#region internal
		EditorEditPanel _editPanel;
		internal EditorBottomToolbar _bottomToolbar;
		internal EditorTopToolbar _topToolbar;
		internal EditorQuickFormatting _quickFormatting;
		PopupHolder _popupHolder;
		#endregion
		#region private
		/// <summary>
		/// Set at the end of OnPreRender so Render can run PreRender itself when it was skipped.
		/// </summary>
		bool _wasPreRender;
		#endregion

		#endregion

		/// <summary>
		/// Created on first read and handed to the toolbars, edit panel, context menu, quick
		/// formatting panel and popup holder; in design mode it is built with a null page.
		/// OnPopupsAdded may instead adopt a toolbar's reader before this is first read.
		/// </summary>
		internal HTMLEditorLocalizationReader _rm
		{
			get
			{
				if (__rm == null)
				{
					__rm = new HTMLEditorLocalizationReader((IsDesign ? null : this.Page));
				}
				return __rm;
			}
		}
		private HTMLEditorLocalizationReader __rm;

		#region Properties

		#region protected
		protected TableCell EditPanelCell {
			get { return _editPanelCell; }
		}

		protected TableCell TopToolbarCell {
			get { return _topToolbarCell; }
		}

		protected TableCell BottomToolbarCell {
			get { return _bottomToolbarCell; }
		}
		#endregion

		#region public

		#region Appearance
		/// <summary>
		/// Rendered height of the control.
		/// </summary>
		[Category("Appearance")]
		[Browsable(true), DefaultValue(typeof(Unit), ""), Description("Height of the control.")]
		public override Unit Height {
			get { return base.Height; }
			set { base.Height = value; }
		}

		/// <summary>
		/// Rendered width of the control.
		/// </summary>
		[Category("Appearance")]
		[Browsable(true), DefaultValue(typeof(Unit), ""), Description("Width of the control.")]
		public override Unit Width {
			get { return base.Width; }
			set { base.Width = value; }
		}

		/// <summary>
		/// Css class
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(""), Description("Cascading Style Sheet (CSS) class rendered by the Web server control on the client.")]
		public override string CssClass {
			// An empty value makes AddAttributesToRender use the default class name.
			get { return (string)(ViewState["CssClass"] ?? ""); }
			set { ViewState["CssClass"] = value; }
		}

		/// <summary>
		/// Indicates whether the row with the top toolbar be removed when empty toolbar.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true), Description("Indicates whether the row with the top toolbar be removed when empty toolbar.")]
		public virtual bool RemoveEmptyTopToolbar {
			get { return (bool)(ViewState["RemoveEmptyTopToolbar"] ?? true); }
			set { ViewState["RemoveEmptyTopToolbar"] = value; }
		}

		/// <summary>
		/// Indicates whether the row with the bottom toolbar be removed when empty toolbar.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true), Description("Indicates whether the row with the bottom toolbar be removed when empty toolbar.")]
		public virtual bool RemoveEmptyBottomToolbar {
			get { return (bool)(ViewState["RemoveEmptyBottomToolbar"] ?? true); }
			set { ViewState["RemoveEmptyBottomToolbar"] = value; }
		}

		/// <summary>
		/// Indicates whether to show the 'Quick Formatting' panel.
		/// When this property is 'FALSE', the 'QuickFormatting' panel won't be visible.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(false), Description("Indicates whether to show the 'Quick Formatting' panel.")]
		public virtual bool ShowQuickFormatting {
			get { return (bool)(ViewState["ShowQuickFormatting"] ?? false); }
			set { ViewState["ShowQuickFormatting"] = value; }
		}

		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("QuickFormatting panel")]
		public virtual EditorQuickFormatting QuickFormatting {
			// Created on first access, so this getter never returns null unless null is assigned.
			get {
				if (_quickFormatting == null) {
					_quickFormatting = new EditorQuickFormatting();
				}
				return _quickFormatting;
			}
			set { _quickFormatting = value; }
		}

		/// <summary>
		/// Stored HTML Content.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(""), Description("HTML content")]
		public virtual string Content {
			// Both Content and PlainText are delegated to the edit panel, which the EditPanel
			// getter creates if needed.
			get { return EditPanel.Content; }
			set { EditPanel.Content = value; }
		}

		/// <summary>
		/// Stored Plain Text Content.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false), Description("Plain Text Content.")]
		public string PlainText {
			get { return EditPanel.PlainText; }
		}

		/// <summary>
		/// Edit panel
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Edit panel.")]
		public virtual EditorEditPanel EditPanel {
			get {
				if (_editPanel == null) {
					_editPanel = new EditorEditPanel();
				}
				return _editPanel;
			}
			set { _editPanel = value; }
		}

		/// <summary>
		/// BottomToolbar panel
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Bottom toolbar")]
		public virtual EditorBottomToolbar BottomToolbar {
			get {
				if (_bottomToolbar == null) {
					_bottomToolbar = new EditorBottomToolbar();
				}
				return _bottomToolbar;
			}
			set { _bottomToolbar = value; }
		}

		/// <summary>
		/// TopToolbar panel
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Top toolbar")]
		public virtual EditorTopToolbar TopToolbar {
			get {
				if (_topToolbar == null) {
					_topToolbar = new EditorTopToolbar();
				}
				return _topToolbar;
			}
			set { _topToolbar = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[NotifyParentProperty(true)]
		[Bindable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Associated Popup holder")]
		public virtual PopupHolder PopupHolder {
			// Only resolved while no holder exists: an external holder found by the stored
			// PopupHolderID wins; otherwise a new EditorPopupHolder is built whose two flags
			// follow the top toolbar appearance: Full gives true, true; Lite gives true, false;
			// any other gives false, false. Either way the holder receives the shared localization
			// reader.
			get {
				if (_popupHolder == null) {
					if (!string.IsNullOrEmpty((string)ViewState["PopupHolderID"])) {
						PopupHolder fc = FindControl((string)ViewState["PopupHolderID"]) as PopupHolder;
						if (fc != null) {
							if (_popupHolder != null) {
								fc.import(this.PopupHolder);
							}
							this.PopupHolder = fc;
							this.PopupHolder._rm = this._rm;
						}
						EnsureChildControls();
					}
					if (_popupHolder == null) {
						_popupHolder = new EditorPopupHolder(TopToolbar.Appearance == EditorTopToolbar.AppearanceType.Full || TopToolbar.Appearance == EditorTopToolbar.AppearanceType.Lite, TopToolbar.Appearance == EditorTopToolbar.AppearanceType.Full);
						_popupHolder._rm = this._rm;
					}
				}
				return _popupHolder;
			}
			// The reader is assigned to the new value at once, so the value must not be null.
			protected set {
				_popupHolder = value;
				_popupHolder._rm = this._rm;
			}
		}

		[Category("Behavior")]
		[DefaultValue(""), Description("External Popups Holder ID")]
		[IDReferenceProperty(typeof(PopupHolder))]
		public virtual string PopupHolderID {
			get { return (string)(ViewState["PopupHolderID"] ?? ""); }
			// The value is stored first, then an exception is thrown if a holder already exists,
			// so an ID and an inner PopupHolder element cannot both be declared.
			set {
				ViewState["PopupHolderID"] = value;
				if (_popupHolder != null) {
					throw new Exception("Property 'PopupHolderID' and the inner property 'PopupHolder' can not be announced together");
				}
			}
		}
		#endregion

		#region Behavior

		[ExtenderControlProperty]
		[Category("Appearance")]
		[DefaultValue(1000), Description("z-index of the Editor control in 'full screen' mode")]
		[ClientPropertyName("fullScreenZIndex")]
		public virtual int FullScreenZIndex {
			// Sent to the client as fullScreenZIndex; the default is 1000.
			get { return (int)(ViewState["FullScreenZIndex"] ?? 1000); }
			set { ViewState["FullScreenZIndex"] = value; }
		}

		#endregion

		#endregion

		#endregion

		#region Events

		/// <summary>
		/// When handled, popups still go to the holder unless the handler cancels, but
		/// CreateChildControls then no longer adds the holder as a child of this control.
		/// </summary>
		[Category("Server Events")]
		[Bindable(true)]
		public event EventHandler<PopupsAddedEventArgs> PopupsAdded;

		#endregion
		#region .ctor

		/// <summary>
		/// Editor main constructor
		/// </summary>
		public Editor() : base(false, HtmlTextWriterTag.Div) {
		}

		#endregion

		#region private & protected
		/// <summary>
		/// Makes the protected child-control build reachable inside the assembly; the PopupHolder
		/// getter also calls it.
		/// </summary>
		internal void EnsureChildControls() {
			base.EnsureChildControls();
		}
		protected override Style CreateControlStyle() {
			EditorStyle style = new EditorStyle(ViewState);
			return style;
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer) {
			// Example: an empty CssClass gives class "oae_editor_base oae_editor_default",
			// CssClass "x" gives "oae_editor_base x"; the base call then adds the remaining
			// attributes.
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "oae_editor_base " + (CssClass.Length==0?"oae_editor_default":CssClass));
			base.AddAttributesToRender(writer);
		}

		/// <summary>
		/// The edit panel is always sent; each toolbar only while its ForClient field is set; quick
		/// formatting only when shown; the popup holder ID whenever PopupHolder is non-null, and
		/// reading it may create the default holder.
		/// </summary>
		protected override void DescribeComponent(ScriptComponentDescriptor descriptor) {
			base.DescribeComponent(descriptor);
			descriptor.AddComponentProperty("editPanel", EditPanel.ClientID);
			if (_topToolbarForClient != null) {
				descriptor.AddComponentProperty("topToolbar", _topToolbarForClient.ClientID);
			}
			if (_bottomToolbarForClient != null) {
				descriptor.AddComponentProperty("bottomToolbar", _bottomToolbarForClient.ClientID);
			}
			if (ShowQuickFormatting && QuickFormatting != null) {
				descriptor.AddComponentProperty("quickFormatting",QuickFormatting.ClientID);
			}
			if (PopupHolder != null) {
				descriptor.AddProperty("popupHolderID", PopupHolder.ClientID);
			}
		}

		protected override void OnInit(EventArgs e) {
			base.OnInit(e);
			// Row one holds the top toolbar, row two the edit panel and row three the bottom
			// toolbar; the row and cell references are kept for CreateChildControls and
			// OnPreRender.
			mainTable = new Table();
			mainTable.CellPadding = 0;
			mainTable.CellSpacing = 0;
			mainTable.CssClass = "oae_editor_container";
			mainTable.Style[HtmlTextWriterStyle.BorderCollapse] = "separate";

			TableRow row;
			TableCell cell;
			row = _topToolbarRow =  new TableRow();
			_topToolbarCell = cell = new TableCell();
			cell.CssClass = "oae_editor_toptoolbar";
			row.Cells.Add(cell);
			mainTable.Rows.Add(row);
			row = new TableRow();
			_editPanelCell = cell = new TableCell();
			cell.CssClass = "oae_editor_editpanel_container";
			row.Cells.Add(cell);
			mainTable.Rows.Add(row);
			row = _bottomToolbarRow = new TableRow();
			_bottomToolbarCell = cell = new TableCell();
			cell.CssClass = "oae_editor_bottomtoolbar";
			row.Cells.Add(cell);
			mainTable.Rows.Add(row);

			// Owner links are set before the branch so both the design and runtime paths have
			// them.
			TopToolbar.owner = this;
			BottomToolbar.owner = this;
			EditPanel.owner = this;

			// In design mode the table is wrapped in a two-cell table with a hidden quick
			// formatting cell and the method returns early: CreateChildControls places the
			// toolbars later and no popup events are hooked.
			if (IsDesign) {
				Table ntable = new Table();
				TableRow nrow = new TableRow();
				ntable.CellPadding = 0;
				ntable.CellSpacing = 0;
				ntable.Style[HtmlTextWriterStyle.BorderCollapse] = "separate";
				ntable.Style[HtmlTextWriterStyle.BorderWidth] = "0px";
				ntable.CssClass = "oae_editor_container";
				ntable.Rows.Add(nrow);
				TableCell ncell = new TableCell();
				nrow.Cells.Add(ncell);
				ncell.Controls.Add(mainTable);
				
				_quickFormattingCell = ncell = new TableCell();
				nrow.Cells.Add(ncell);
				QuickFormatting.owner = this;
				ncell.Controls.Add(QuickFormatting);
				ncell.CssClass = "oae_editor_qf_container";
				ncell.VerticalAlign = VerticalAlign.Top;
				ncell.Width = QuickFormatting.Width;
				ncell.Visible = false;
				
				Controls.Add(ntable);
				return;
			}
			else {
				// At runtime the toolbars go into their cells now; the edit panel is added in
				// CreateChildControls.
				Controls.Add(mainTable);
				_topToolbarCell.Controls.Add(TopToolbar);
				_bottomToolbarCell.Controls.Add(BottomToolbar);
			}
			TopToolbar.insideEditorControl = true;
			BottomToolbar.insideEditorControl = true;
			
			// Every popup request from the toolbars, the edit panel and its context menu is routed
			// through OnPopupsAdded.
			TopToolbar.PopupsAdded += OnPopupsAdded;
			BottomToolbar.PopupsAdded += OnPopupsAdded;
			EditPanel.PopupsAdded += OnPopupsAdded;
			EditPanel.ContextMenu.PopupsAdded += OnPopupsAdded;
		}
		
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// An external holder named by PopupHolderID replaces any existing holder, first taking
			// over its popups through import, and receives the shared reader.
			if (PopupHolderID.Length > 0 && !IsDesign) {
				PopupHolder popupHolder = FindControl(PopupHolderID) as PopupHolder;
				if(popupHolder != null) {
					if(this._popupHolder != null) {
						popupHolder.import(this.PopupHolder);
					} 
					PopupHolder = popupHolder;
					PopupHolder._rm = this._rm;
				}
			}
			// the edit panel must be there for the post data and postback events read after Load
			if (!IsDesign) {
				EnsureChildControls();
			}
		}

		/// <summary>
		/// Popups go to a PopupsAdded handler if one exists; otherwise, when a toolbar raised them
		/// and this editor has no reader yet, the toolbar's reader is adopted. Unless cancelled,
		/// they are then added to PopupHolder, whose getter may create the default holder.
		/// </summary>
		protected virtual void OnPopupsAdded(object sender, PopupsAddedEventArgs e) {
			if (PopupsAdded != null) {
				PopupsAdded(sender, e);
			}
			else if (typeof(Toolbar).IsInstanceOfType(sender)) {
				Toolbar bar = (sender as Toolbar);
				if (bar.__rm != null && this.__rm == null)
				{
					this.__rm = bar.__rm;
				}
			}
			if (!e.Cancel) {
				e.AddToPopupHolder(PopupHolder, this);
			}
		}
		
		protected override void CreateChildControls() {
			// Every part gets the same reader before children are built; reading _rm creates it if
			// it does not exist yet.
			TopToolbar._rm = this._rm;
			EditPanel._rm = this._rm;
			BottomToolbar._rm = this._rm;
			this.EditPanel.ContextMenu._rm = this._rm;

			// With quick formatting shown at runtime, mainTable moves into the left cell of a new
			// two-cell table and the panel goes in the right cell, sized to its Width; in design
			// mode the cell made in OnInit is simply shown or hidden.
			if (ShowQuickFormatting && QuickFormatting != null) {
				QuickFormatting._rm = this._rm;
				EditPanel.Toolbars.Add(QuickFormatting);
				if (!IsDesign) {
					Table ntable = new Table();
					TableRow nrow = new TableRow();
					ntable.CellPadding = 0;
					ntable.CellSpacing = 0;
					ntable.Style[HtmlTextWriterStyle.BorderCollapse] = "separate";
					ntable.Style[HtmlTextWriterStyle.BorderWidth] = "0px";
					ntable.CssClass = "oae_editor_container";
					ntable.Rows.Add(nrow);
					TableCell ncell = new TableCell();
					nrow.Cells.Add(ncell);
					// Adding mainTable here takes it out of this control's own collection, since a
					// control has only one parent.
					ncell.Controls.Add(mainTable);

					ncell = new TableCell();
					nrow.Cells.Add(ncell);
					ncell.Controls.Add(QuickFormatting);
					ncell.CssClass = "oae_editor_qf_container";
					ncell.VerticalAlign = VerticalAlign.Top;
					ncell.Width = QuickFormatting.Width;
					Controls.Add(ntable);
				} else {
					_quickFormattingCell.Visible = true;
				}
			} else if (IsDesign) {
				_quickFormattingCell.Visible = false;
			}
			if (IsDesign) {
				_topToolbarCell.Controls.Add(TopToolbar);
				_bottomToolbarCell.Controls.Add(BottomToolbar);
			}
			_editPanelCell.Controls.Add(this.EditPanel);
			// Assigning each non-empty key's value to itself marks the entry dirty in the
			// StateBag, so it is saved with the panel's view state.
			foreach (string key in this.EditPanel.ViewState.Keys) {
				if (!string.IsNullOrEmpty(key))
				{
					this.EditPanel.ViewState[key] = this.EditPanel.ViewState[key];
				}
			}
			// Both toolbars are linked to the edit panel and marked for the client; OnPreRender
			// undoes both for a row it hides.
			EditPanel.Toolbars.Add(BottomToolbar);
			_topToolbarForClient = TopToolbar;
			_bottomToolbarForClient = BottomToolbar;
			EditPanel.Toolbars.Add(TopToolbar);
			PopupHolder fc;
			// PopupHolderID is resolved again; when no matching holder is found the ID is cleared
			// so later reads fall back to the default holder.
			if (!IsDesign && PopupHolderID.Length > 0) {
				fc = FindControl(PopupHolderID) as PopupHolder;
				if (fc != null) {
					if (_popupHolder != null) {
						fc.import(this.PopupHolder);
					}
					PopupHolder =fc;
					PopupHolder._rm = this._rm;
				} else {
					PopupHolderID = "";
				}
			}
			// The holder becomes a child only when it has no parent yet and no PopupsAdded handler
			// takes the popups.
			if(!IsDesign && PopupHolder != null && PopupHolder.Parent == null && PopupsAdded == null) {
				Controls.Add(PopupHolder);
			}
			BottomToolbar.StartEditPanel = EditPanel;
			TopToolbar.StartEditPanel = EditPanel;
			// Rows start visible on every build; OnPreRender decides which to hide.
			_bottomToolbarRow.Visible = true;
			_topToolbarRow.Visible = true;
			// At runtime each part also builds its own children here.
			if (!IsDesign) {
				EditPanel.EnsureChildControls();
				BottomToolbar.EnsureChildControls();
				TopToolbar.EnsureChildControls();
				if (ShowQuickFormatting && QuickFormatting != null) {
					QuickFormatting.EnsureChildControls();
				}
			}
			(Controls[0] as Table).Style.Add(HtmlTextWriterStyle.Height, Height.ToString());
			if (ShowQuickFormatting && QuickFormatting != null || IsDesign) {
				mainTable.Style.Add(HtmlTextWriterStyle.Height, Height.ToString());
			}
			(Controls[0] as Table).Style.Add(HtmlTextWriterStyle.Width, Width.ToString());
			// For Internet Explorer at runtime, the middle cell height is a CSS expression that
			// calls the client script with the table and the row.
			if (Obout.Ajax.UI.HTMLEditor.EditPanel.IE(this.Page) && !IsDesign) {
				_editPanelCell.Style[HtmlTextWriterStyle.Height] = "expression(Obout.Ajax.UI.HTMLEditor.Editor.MidleCellHeightForIE(this.parentNode.parentNode.parentNode,this.parentNode))";
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			// A disabled editor disables the panel and, below, hides both toolbar rows.
			this.EditPanel.Enabled = this.Enabled;
			(EditPanel.Parent as TableCell).Style.Remove("border-bottom-width");
			// Example: zero buttons with RemoveEmptyBottomToolbar true and ShowQuickFormatting
			// false hides the row; turning quick formatting on keeps it. A disabled editor or an
			// invisible toolbar also hides it. The toolbar control stays visible, is detached from
			// the panel's toolbars, and the client gets no bottom toolbar.
			if ((BottomToolbar.TotalButtonsCount == 0 && RemoveEmptyBottomToolbar && !ShowQuickFormatting) || (!this.Enabled || !BottomToolbar.Visible)) {
				BottomToolbar.Visible = true;
				if (EditPanel.Toolbars.Contains(BottomToolbar)) {
					EditPanel.Toolbars.Remove(BottomToolbar);
				}
				_bottomToolbarRow.Visible = false;
				(EditPanel.Parent as TableCell).Style["border-bottom-width"] = "0px";
				_bottomToolbarForClient = null;
			}
			(EditPanel.Parent as TableCell).Style.Remove("border-top-width");
			// Same rule for the top row, with the top border of the panel cell.
			if ((TopToolbar.TotalButtonsCount == 0 && RemoveEmptyTopToolbar && !ShowQuickFormatting) || (!this.Enabled || !TopToolbar.Visible)) {
				TopToolbar.Visible = true;
				if (EditPanel.Toolbars.Contains(TopToolbar)) {
					EditPanel.Toolbars.Remove(TopToolbar);
				}
				_topToolbarRow.Visible = false;
				(EditPanel.Parent as TableCell).Style["border-top-width"] = "0px";
				_topToolbarForClient = null;
			}
			// In design mode a failure in the base PreRender is swallowed; at runtime it
			// propagates.
			try
			{
				base.OnPreRender(e);
			}
			catch {
				if (!IsDesign) throw;
			}
			_wasPreRender = true;
		}

		protected override void Render(HtmlTextWriter output) {
			// Runs PreRender here when the page did not call it, so rows and client references are
			// settled before rendering.
			if (!_wasPreRender) OnPreRender(new EventArgs());
			base.Render(output);
		}
		#endregion


		#region Designer methods

		/// <summary>
		/// Designer path: builds the children, lets quick formatting and both toolbars build for
		/// the designer, then gives the edit panel the designer.
		/// </summary>
		internal void CreateChilds(DesignerWithMapPath designer) {
			CreateChildControls();
			QuickFormatting.CreateChilds(designer);
			TopToolbar.CreateChilds(designer);
			BottomToolbar.CreateChilds(designer);
			EditPanel.SetDesigner(designer);
		}

		#endregion

	}

}
