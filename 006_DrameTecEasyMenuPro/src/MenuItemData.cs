namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// The data fields a menu item is read from.
    /// </summary>
    public class MenuItemData {
        private string _DataIdField = "";
        private string _DataTextField = "";
        private string _DataUrlField = "";
        private string _DataParentIdField = "";

        /// <summary>
        /// Creates a new MenuItemData instance with the given fields.
        /// </summary>
        public MenuItemData(string dataIdField, string dataTextField, string dataUrlField, string dataParentIdField) {
            DataIdField = dataIdField;
            DataTextField = dataTextField;
            DataUrlField = dataUrlField;
            DataParentIdField = dataParentIdField;
        }

        public string DataIdField {
            get { return _DataIdField; }
            set { _DataIdField = value; }
        }

        public string DataTextField {
            get { return _DataTextField; }
            set { _DataTextField = value; }
        }

        public string DataUrlField {
            get { return _DataUrlField; }
            set { _DataUrlField = value; }
        }

        public string DataParentIdField {
            get { return _DataParentIdField; }
            set { _DataParentIdField = value; }
        }
    }
}
