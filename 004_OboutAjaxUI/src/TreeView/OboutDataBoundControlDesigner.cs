using System;
using System.Collections;
using System.Web.UI.Design.WebControls;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obout.Ajax.UI.TreeView {
	internal class OboutDataBoundControlDesigner : HierarchicalDataBoundControlDesigner {
		/// <devdoc>
		/// Overriden to create a datasource through the designer dialog within a transaction
		/// </devdoc>
		protected override void CreateDataSource() {
			InvokeTransactedChange(Component, new TransactedChangeCallback(CreateDataSourceCallback), null, "BaseDataBoundControl_CreateDataSourceTransaction");
		}

		protected override void DataBind(BaseDataBoundControl dataBoundControl) {
			IHierarchicalEnumerable dataSource = this.GetDesignTimeDataSource();

			string oldDataSourceID = dataBoundControl.DataSourceID;
			object oldDataSource = dataBoundControl.DataSource;

			OboutDataBoundControl ctrl = (OboutDataBoundControl)(object)dataBoundControl;
			ctrl.DataSource = dataSource;
			ctrl.DataSourceID = String.Empty;

			try {
				if (dataSource != null)
					ctrl.DataBind();
			}
			finally {
				ctrl.DataSource = oldDataSource;
				ctrl.DataSourceID = oldDataSourceID;
			}
		}

		protected override void PreFilterProperties(System.Collections.IDictionary properties) {
			base.PreFilterProperties(properties);
			PropertyDescriptor propDesc;

			// Work around the fact that DataBoundControl doesn't publically derive from these,
			// so VS won't give us standard drop-down lists
			propDesc = (PropertyDescriptor)properties["DataSource"];
			propDesc = TypeDescriptor.CreateProperty(this.GetType(), propDesc, new Attribute[] { new TypeConverterAttribute(typeof(OboutHierarchicalDataSourceConverter)) });
			properties["DataSource"] = propDesc;

			propDesc = (PropertyDescriptor)properties["DataSourceID"];
			propDesc = TypeDescriptor.CreateProperty(this.GetType(), propDesc, new Attribute[] { new TypeConverterAttribute(typeof(OboutHierarchicalDataSourceIDConverter)) });
			properties["DataSourceID"] = propDesc;
		}
		/// <devdoc>
		/// Called by code invoked in a transaction to create a new datasource.
		/// </devdoc>
		private bool CreateDataSourceCallback(object context) {
			string newDataSourceID;
			DialogResult result = BaseDataBoundControlDesigner.ShowCreateDataSourceDialog(this, typeof(IDataSource), true, out newDataSourceID);
			if (newDataSourceID.Length > 0) {
				this.DataSourceID = newDataSourceID;
			}
			return (result == DialogResult.OK);
		}
	}
}
