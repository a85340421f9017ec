/*
 * Binds to a hierarchical data source and renders one tree per top-level item, arranged in a
 * layout table. On data binding, each top-level item is wrapped in a one-item hierarchical
 * enumerable and bound to a clone of TreePrototype. innerCreateChildControls then places each tree
 * in a cloned cell, starting a new row every Columns trees and padding the last row with empty
 * cells. Settings are stored in ViewState through SetPropertyValue and GetPropertyValue.
 * DescribeComponent sends the generated trees' client IDs to the client script as one
 * semicolon-joined string. Flat data sources are rejected with an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Caching;
using System.ComponentModel;
using System.Web.Services.Protocols;

namespace Obout.Ajax.UI.SiteMap
{
    /// <summary>
    /// Site Map AJAX Web-Control
    /// </summary>
    [RequiredScript(typeof(Obout.Ajax.UI.TreeView.Tree)), ToolboxData("<{0}:SiteMap runat=server></{0}:SiteMap>")]
    [ClientScriptResource("Obout.Ajax.UI.SiteMap.SiteMap", "Obout.Ajax.UI.SiteMap.SiteMap.js")]
    [ParseChildren(true), PersistChildren(false), Designer(typeof(SiteMapDesigner))]
    [RequiredScript(typeof(CommonToolkitScripts))]
    public class SiteMap : TreeView.OboutDataBoundControl
    {
        /// <summary>
        /// Trees produced by the most recent binding, created lazily by TreeControls;
        /// DescribeComponent reads this list, so it is empty unless binding ran earlier in the same
        /// request.
        /// </summary>
        private List<SiteMapTree> _treeControls = null;
        private SiteMapTree _innerTree = null;
        private Table _innerTable = null;
        private CloneableTableCell _innerTableCell = null;
        private CloneableTableCell _innerTableEmptyCell = null;

        [Description("Inner Obout.Ajax.UI.TreeView.Tree controls"), Category("Behavior")]
        internal protected List<SiteMapTree> TreeControls
        {
            get
            {
                if (this._treeControls == null)
                {
                    this._treeControls = new List<SiteMapTree>();
                }
                return this._treeControls;
            }
        }

        /// <summary>
        /// Wraps a single IHierarchyData so each cloned tree is bound to just one top-level node
        /// and its descendants; GetHierarchyData returns null for items that do not implement
        /// IHierarchyData.
        /// </summary>
        private class DummyHierarchicalEnumerable : ArrayList, IHierarchicalEnumerable
        {
            public DummyHierarchicalEnumerable(IHierarchyData data)
                : base()
            {
                this.Add(data);
            }

            public IHierarchyData GetHierarchyData(object enumeratedItem)
            {
                return enumeratedItem as IHierarchyData;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public SiteMap()
            : base("div")
        {

        }

        /// <summary>
        /// Gets or sets treemap's maximum depth
        /// </summary>
        [Category("Behavior"), DefaultValue(-1), Description("The maximum number of levels to be shown")]
        public virtual int MaximumDepth
        {
            get
            {
                // The default of -1 is copied unchanged into each generated tree's
                // MaxDataBindDepth.
                return this.GetPropertyValue<int>("MaximumDepth", -1);
            }
            set
            {
                this.SetPropertyValue("MaximumDepth", value);
            }
        }

        /// <summary>
        /// Gets or sets how many columns to be shown, unspecified for autolayout
        /// </summary>
        [Category("Behavior"), DefaultValue(-1), Description("The number of columns within the site map control")]
        public virtual int Columns
        {
            get
            {
                return this.GetPropertyValue<int>("Columns", -1);
            }
            set
            {
                // Zero and negative values are stored as -1, which the layout treats as a single
                // row holding every tree; for example, setting 0 stores -1.
                int rval = value;
                if (rval <= 0)
                {
                    rval = -1;
                }
                SetPropertyValue("Columns", rval);
            }
        }

        /// <summary>
        /// Gets or sets whether to expand all initiallly
        /// </summary>
        [Category("Behavior"), DefaultValue(true), Description("Whether to expand inner subtrees on init")]
        public virtual bool ExpandSubTrees
        {
            get
            {
                return this.GetPropertyValue<bool>("ExpandSubTrees", true);
            }
            set
            {
                this.SetPropertyValue("ExpandSubTrees", value);
            }
        }

        /// <summary>
        /// Gets tree map prototype - SiteMaps internaly create several instances of the prototype - the actual function generate one tree map for each node in the site map
        /// </summary>
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        [Description("Inner Tree prototype")]
        public virtual SiteMapTree TreePrototype
        {
            // The prototype is never added to Controls itself; PerformDataBinding clones it once
            // per top-level item, so settings made on it in markup reach every generated tree.
            get
            {
                if (this._innerTree == null)
                {
                    this._innerTree = new SiteMapTree();
                }
                return this._innerTree;
            }
        }

        /// <summary>
        /// Gets inner layout table - set the element to allow some external adjustment for complex layout scenarios
        /// </summary>
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        [Description("Inner layout table")]
        public virtual System.Web.UI.WebControls.Table MainTable
        {
            // The same table instance is reused across bindings; innerCreateChildControls clears
            // its rows before each layout.
            get
            {
                if (this._innerTable == null)
                {
                    this._innerTable = new Table();
                }
                return this._innerTable;
            }
        }

        /// <summary>
        /// Gets inner layout cell prototype - used when generating inner layout table, set the element to allow some external adjustment for complex layout scenarios
        /// </summary>
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        [Description("Inner layout table's cell prototype")]
        public virtual CloneableTableCell TableCellPrototype
        {
            get
            {
                if (this._innerTableCell == null)
                {
                    this._innerTableCell = new CloneableTableCell();
                }
                return this._innerTableCell;
            }
        }

        /// <summary>
        /// Gets inner layout cell prototype - used when generating inner layout table, set the element to allow some external adjustment for complex layout scenarios
        /// </summary>
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), Bindable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), NotifyParentProperty(true)]
        [Description("Inner layout table's empty cell prototype")]
        public virtual CloneableTableCell TableEmptyCellPrototype
        {
            // Cloned only to pad the final row when Columns is positive.
            get
            {
                if (this._innerTableEmptyCell == null)
                {
                    this._innerTableEmptyCell = new CloneableTableCell();
                }
                return this._innerTableEmptyCell;
            }
        }
        
		/// <summary>
        /// Get/Set the width of the SiteMap control.
        /// </summary>
        [Category("Appearance"),
        Description("Width of the control."),
        Browsable(true)]
        public override System.Web.UI.WebControls.Unit Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// Get/Set the back color of the SiteMap control.
        /// </summary>
        [Category("Appearance"),
        Description("Back Color of the control."),
        Browsable(true)]
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        #region Life-cycle

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //for compatibility mode
            if (this.Page.Header != null && this.Page.Request.Browser.Browser.ToUpper().IndexOf("IE") > -1)
            {
                bool edgeMetaFound = false;
                foreach (Control ctrl in Page.Header.Controls)
                {
                    HtmlMeta m = ctrl as HtmlMeta;
                    if (m != null && m.HttpEquiv.ToLower() == "x-ua-compatible" && m.Content.ToLower() == "ie=edge")
                    {
                        edgeMetaFound = true;
                        break;
                    }
                }
                if (!edgeMetaFound)
                {
                    // When the head's control collection cannot be modified, the same setting is
                    // sent as an HTTP response header instead; any exception from adding it is
                    // ignored so the page still loads.
                    if (!Page.Header.Controls.IsReadOnly)
                    {
                        // Inserted at index 0 so the tag comes first in the head.
                        Page.Header.Controls.AddAt(0, new HtmlMeta() { HttpEquiv = "X-UA-Compatible", Content = "IE=edge" });
                    }
                    else
                    {
                        try
                        {
                            Page.Response.Headers.Add("X-UA-Compatible", "IE=Edge");
                        }
                        catch { }
                    }
                }
            }
            // TreeControls lives only in a field, so on a postback bound through DataSourceID the
            // select is run again to rebuild the trees.
            if (this.Page.IsPostBack && this.IsBoundUsingDataSourceID)
            {
                this.PerformSelect();
            }
        }


        /// <summary>
        /// Lets OnLoad and other code in the assembly trigger the base select.
        /// </summary>
        internal void PerformSelect()
        {
            base.PerformSelect();
        }

        protected override void PerformDataBinding()
        {
            base.PerformDataBinding();
            // Disposes and removes trees from an earlier binding, so binding again does not add
            // duplicate trees.
            if (this.TreeControls.Count > 0)
            {
                foreach (SiteMapTree tree in this.TreeControls)
                {
                    tree.Dispose();
                }
                this.TreeControls.Clear();
            }
            // The empty view path selects the root view; enumerating the result yields the
            // top-level items only.
            HierarchicalDataSourceView hv = this.GetHierarchicalData("");
            IHierarchicalEnumerable data = hv.Select();

            int i = 0;
            foreach (object val in data)
            {
                IHierarchicalEnumerable tmp = new DummyHierarchicalEnumerable(data.GetHierarchyData(val));

                SiteMapTree tree = this.TreePrototype.Clone();
                // IDs run tree_0, tree_1, and so on in data order, keeping them unique within this
                // control; the client IDs sent by DescribeComponent come from these.
                tree.ID = "tree_" + i.ToString();
                i++;
                tree.MaxDataBindDepth = this.MaximumDepth;
                tree.DataSource = tmp;
                this.TreeControls.Add(tree);
            }
            // The layout is rebuilt right after binding, replacing all existing child controls.
            innerCreateChildControls();
        }

        /// <summary>
        /// col starts at Columns, so the first tree always opens a row. For example, with 5 trees
        /// and Columns = 2 the rows are [tree_0, tree_1], [tree_2, tree_3], [tree_4, empty cell].
        /// </summary>
        private void innerCreateChildControls()
        {
            this.Controls.Clear();
            Table table = this.MainTable;

            table.Rows.Clear();
            this.Controls.Add(table);
            TableRow row = null;

            int col = this.Columns;
            foreach (SiteMapTree t in this.TreeControls)
            {
                // With Columns = -1 this holds only for the first tree (-1 >= -1). col then
                // becomes -2 and never increases, so every tree goes into that one row.
                if (col >= this.Columns)
                {
                    row = new TableRow();
                    table.Rows.Add(row);
                    if (this.Columns > 0)
                    {
                        col = 0;
                    }
                    else
                    {
                        // Columns is -1 here, so col becomes -2, which stays below Columns for all
                        // later trees.
                        col = this.Columns - 1;
                    }
                }
                // Each tree gets its own shallow copy of the cell prototype, aligned to the top so
                // trees of different heights line up.
                TableCell cell = this.TableCellPrototype.Clone();
                cell.VerticalAlign = VerticalAlign.Top;
                row.Cells.Add(cell);
                cell.Controls.Add(t);
                // Each tree is bound after it is placed in its cell; when ExpandSubTrees is true
                // (the default), ExpandAll runs after that binding.
                t.DataBind();
                if (this.ExpandSubTrees)
                {
                    t.ExpandAll();
                }

                if (this.Columns > 0)
                {
                    col++;
                }
            }
            // Add empty columns to hide any extra elements in the current row (cells)
            for (; this.Columns > 0 && col < this.Columns; col++)
            {
                // Fills the remaining columns of the last row with clones of the empty-cell
                // prototype. With no trees, col still equals Columns, so the loop does not run and
                // the null row is never touched.
                TableCell cell = this.TableEmptyCellPrototype.Clone();
                row.Cells.Add(cell);
            }
        }

        protected override void PerformDataBinding(System.Collections.IEnumerable data)
        {
            // Only hierarchical sources are supported; binding to a flat IEnumerable throws,
            // naming this control's ID.
            throw new Exception(String.Format("Hierarchical datasource is supported only, ID:{0}", this.ID));
        }

        protected override void DescribeComponent(System.Web.UI.ScriptComponentDescriptor descriptor)
        {
            // Produces client IDs joined as "id1;id2;id3"; the innerTreeIds property is omitted
            // entirely when there are no trees.
            string ids = "";

            foreach (SiteMapTree tc in this.TreeControls)
            {
                if (ids.Length > 0)
                {
                    ids += ";";
                }
                ids += tc.ClientID;
            }

            if (ids.Length > 0)
            {
                descriptor.AddProperty("innerTreeIds", ids);
            }

            base.DescribeComponent(descriptor);
        }

        #region ViewState management

        protected void SetPropertyValue<V>(string propertyName, V value)
        {
            // Values persist across postbacks through view state whenever view state is enabled.
            this.ViewState[propertyName] = value;
        }

        protected V GetPropertyValue<V>(string propertyName, V nullValue)
        {
            // A missing entry returns the caller's default, which is how unset properties report
            // their declared DefaultValue.
            if (this.ViewState[propertyName] == null)
                return nullValue;
            return (V)this.ViewState[propertyName];
        }

        #endregion

        #endregion

        /// <summary>
        /// Cell prototype whose Clone makes a shallow MemberwiseClone copy, so every reference-type
        /// member of a clone is shared with the prototype rather than copied.
        /// </summary>
        public class CloneableTableCell : TableCell, ICloneable
        {
            /// <summary>
            /// The constructor is internal, so only this assembly creates cells; pages obtain them
            /// through the prototype properties.
            /// </summary>
            internal CloneableTableCell() : base()
            {
                
            }

            /// <summary>
            /// The explicit interface implementation forwards to the internal Clone, so both return
            /// the same kind of copy.
            /// </summary>
            object ICloneable.Clone()
            {
                return this.Clone();
            }

            internal TableCell Clone()
            {
                TableCell rval = (TableCell)this.MemberwiseClone();
                return rval;
            }
        }

    }
}
