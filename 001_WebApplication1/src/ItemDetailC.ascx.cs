/*
 * Lays out one priced item as a two-row table: the item name on top, and below it rate X quantity
 * = total with a currency suffix, beside a cell of hidden labels. The host page fills the public
 * labels and sets the CSS, ScriptManager and UpdatePanel properties before adding the control,
 * since OnInit reads them all while building the table. Editing the quantity box posts back, and
 * the TextChanged handler multiplies the rate label by the quantity and writes the product into
 * the total label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts; // Contains classes for creating and managing Web Parts. 

namespace WebApplication1
{
    public class ItemDetailC : System.Web.UI.WebControls.Panel
    {
        public System.Web.UI.WebControls.Label lblForTheDate = new Label();
        public System.Web.UI.WebControls.Label lblUSERID = new Label();
        public System.Web.UI.WebControls.Label lblSelectedIdentity = new Label();
        public System.Web.UI.WebControls.Label lblIdentity = new Label();
        public System.Web.UI.WebControls.Label lblIdentity2 = new Label();
        public System.Web.UI.WebControls.Label lblItemID = new Label();
        public System.Web.UI.WebControls.Label lblItemName = new Label();
        public System.Web.UI.WebControls.Label lblItemRate = new Label();
        public System.Web.UI.WebControls.Label lblItemUnit = new Label();
        public System.Web.UI.WebControls.Label lblTotalRate = new Label();
        public System.Web.UI.WebControls.TextBox txtSelectedQty = new TextBox();
        //'''Must be recognized as WebControl(Not as UserControl)
        private ScriptManager sManager;
        private UpdatePanel uPanel;
        private string tTextBoxCss;
        private string tTableCss;
        private string tTRowsCss;
        private string tTCellCss;
        private object tItemDescription;
        public object TDescription
        {
           get { return tItemDescription; }
            set { tItemDescription = value; }
        }
        public string TTableCss
        {
            get { return tTableCss; }
            set { tTableCss = value;}
        }
        public string TTRowCss
        {
            get { return tTRowsCss; }
            set { tTRowsCss = value;}
        }
        public string TTCellCss
        {
            get { return tTCellCss; }
            set { tTCellCss = value;}
        }
        public string TTextBoxCss
        {
            get { return tTextBoxCss; }
            set { tTextBoxCss = value; }
        }
        public ScriptManager SManager
        {
            get{
                return sManager;

            }
            set
            {
                sManager = value;
            }
        }
        public UpdatePanel UPanel
        {
            get
            {
                return uPanel;
            }
            set
            {
                uPanel = value;
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //'''For using UpdatePanel function
            txtSelectedQty.AutoPostBack = true;
            txtSelectedQty.AutoPostBack = true;
            txtSelectedQty.Attributes.Add("runat", "server");
            txtSelectedQty.Attributes.Add("onkeypress", "return validateFloatKeyPress(this,event)");
            txtSelectedQty.TextChanged += new EventHandler(txtSelectedQty_TextChanged);

            // Registration happens only when a ScriptManager was supplied; without one the box is
            // not registered for asynchronous postback and uPanel is left alone.
            if (sManager != null)
            {
                sManager.RegisterAsyncPostBackControl(txtSelectedQty);
                uPanel.Update();
            }
            // These labels are left out of the rendered output but still hold whatever values the
            // host assigns to them.
            lblForTheDate.Visible = false;
            lblUSERID.Visible = false;
            lblSelectedIdentity.Visible = false;
            lblIdentity.Visible = false;
            lblItemID.Visible = false;
            lblIdentity2.Visible = false;
            System.Web.UI.WebControls.Table ttbl = new Table();
            // With no TTableCss set, the table falls back to the class name "table".
            if (tTableCss != null)
                ttbl.CssClass = tTableCss;
            else
                ttbl.CssClass = "table";
            System.Web.UI.WebControls.TableRow ttRow = new TableRow();
            System.Web.UI.WebControls.TableRow ttRow1 = new TableRow();
            // Both rows share the TTRowCss class; when it is null neither row gets a class.
            if (tTRowsCss != null)
                ttRow.CssClass = tTRowsCss;
            if (TTRowCss != null)
                ttRow1.CssClass = tTRowsCss;
          
            System.Web.UI.WebControls.TableCell ttCell = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell1 = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell2 = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell3 = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell4 = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell5 = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell6 = new TableCell();
            System.Web.UI.WebControls.TableCell ttCell7 = new TableCell();
            /*If the CSS Class is assigned for the cells*/
            if (tTCellCss != null)
            {
                ttCell.CssClass = tTCellCss;
                ttCell1.CssClass = tTCellCss;
                ttCell2.CssClass = tTCellCss;
                ttCell3.CssClass = tTCellCss;
                ttCell4.CssClass = tTCellCss;
                ttCell5.CssClass = tTCellCss;
                ttCell6.CssClass = tTCellCss;
                ttCell7.CssClass = tTCellCss;
            }
            // The hidden-label cell spans both rows, so the second row's six cells sit beside it,
            // under the name cell, whose ColumnSpan of 6 stretches it across the same six columns.
            ttCell.RowSpan = 2;
            ttCell.Controls.Add(lblUSERID);
            ttCell.Controls.Add(lblSelectedIdentity);
            ttCell.Controls.Add(lblIdentity);
            ttCell.Controls.Add(lblIdentity2);
            ttCell.Controls.Add(lblItemID);
            ttCell.Controls.Add(lblForTheDate);

            ttCell1.ColumnSpan = 6;
            ttCell1.Controls.Add(lblItemName);

            ttCell2.Controls.Add(lblItemRate);

            // The second row reads, left to right: rate, the literal X, the quantity box, =, the
            // total, then Rs., for example 10 X 3 = 30 Rs.
            ttCell3.Controls.Add(new LiteralControl("X"));
            ttCell4.Controls.Add(txtSelectedQty);
            ttCell5.Controls.Add(new LiteralControl("="));
            ttCell6.Controls.Add(lblTotalRate);
            ttCell7.Controls.Add(new LiteralControl("Rs."));
            ttRow.Cells.Add(ttCell);
            ttRow.Cells.Add(ttCell1);
            ttRow1.Cells.Add(ttCell2);
            ttRow1.Cells.Add(ttCell3);
            ttRow1.Cells.Add(ttCell4);
            ttRow1.Cells.Add(ttCell5);
            ttRow1.Cells.Add(ttCell6);
            ttRow1.Cells.Add(ttCell7);
            ttbl.Rows.Add(ttRow);
            ttbl.Rows.Add(ttRow1);
            // The table is added as the panel's child, so the labels and the box render inside its
            // cells.
            this.Controls.Add(ttbl);
        }
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

   
        private void txtSelectedQty_TextChanged(object sender, EventArgs e)
        {
            // rate1 and qty1 start at 0, so an empty rate label or quantity box gives a total of
            // 0. The quantity is read with TryParse, which leaves 0 when the text is not a number,
            // while the rate goes through Convert.ToSingle. With rate 10 and quantity 3 the total
            // label shows 30.
            float rate1 = 0;
            float qty1 = 0;
            float tRate;

            if (lblItemRate.Text != string.Empty)
                rate1 = Convert.ToSingle(lblItemRate.Text);
            if (txtSelectedQty.Text != string.Empty)
                float.TryParse(txtSelectedQty.Text, out qty1);
            tRate = CalculateTotalRate(rate1, qty1);
            // ToString formats the float with the current culture's number format.
            lblTotalRate.Text = tRate.ToString();
        }
        /// <summary>
        /// Returns rate times qty as a float; for example, 10 and 2.5 give 25, and zero in either
        /// argument gives 0.
        /// </summary>
        private float CalculateTotalRate(float rate, float qty)
        {
            float tRate=0;
            try
            {
                tRate = rate * qty;
            }
            catch (Exception)
            {
                tRate = 0;
            }
            return tRate;
        }

      
    }
}
