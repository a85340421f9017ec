using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Web.UI;
using System.Xml;

namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// CSSClasses class is ued for MenuItem(s) and ItemSeparator(s), because these declares common properties.
    /// </summary>
    [Serializable,
    ToolboxItem(false)]
    public class CSSClasses {
        #region Private members

        private Type objectType = null;
        private string _Component = "";
        private string _ComponentOver = "";
        private string _ComponentContentCell = "";
        private string _ComponentContentCellOver = "";
        private string _ComponentLeftRoundCornerCell = "";
        private string _ComponentLeftRoundCornerCellOver = "";
        private string _ComponentRightRoundCornerCell = "";
        private string _ComponentRightRoundCornerCellOver = "";
        private string _ComponentIconCell = "";
        private string _ComponentIconCellOver = "";
        private string _ComponentSubMenuCell = "";
        private string _ComponentSubMenuCellOver = "";
        #endregion


        #region Class properties

        #region Type class properties

        /// <summary>
        /// Returns the name of the object type associated with this MenuComponent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AppliesTo {
            get {
                return objectType != null ? objectType.Name : "undefined";
            }
        }

        /// <summary>
        /// Returns the data type or class that is loaded in the current AppDomain to control.
        /// </summary>
        public string ObjectType {
            get {
                try {
                    return objectType.FullName;

                }
                catch {
                    return string.Empty;
                }
            }
            set {
                if (objectType == null) {
                    Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                    objectType = null;
                    for (int i = loadedAssemblies.Length - 1; i >= 0; i--) {
                        if (loadedAssemblies[i].GetType(value) != null) {
                            objectType = loadedAssemblies[i].GetType(value);
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region CSS Class properties

        /// <summary>
        /// Sets or gets if this class applies to the matching MenuComponent
        /// </summary>
        public string Component {
            get { return _Component; }
            set { _Component = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent on mouse over
        /// </summary>
        public string ComponentOver {
            get { return _ComponentOver; }
            set { _ComponentOver = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent main cell
        /// </summary>
        public string ComponentContentCell {
            get { return _ComponentContentCell; }
            set { _ComponentContentCell = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent main cell on mouse over
        /// </summary>
        public string ComponentContentCellOver {
            get { return _ComponentContentCellOver; }
            set { _ComponentContentCellOver = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent left round corner
        /// </summary>
        public string ComponentLeftRoundCornerCell {
            get { return _ComponentLeftRoundCornerCell; }
            set { _ComponentLeftRoundCornerCell = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent left round corner on mouse over
        /// </summary>
        public string ComponentLeftRoundCornerCellOver {
            get { return _ComponentLeftRoundCornerCellOver; }
            set { _ComponentLeftRoundCornerCellOver = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent right round corner
        /// </summary>
        public string ComponentRightRoundCornerCell {
            get { return _ComponentRightRoundCornerCell; }
            set { _ComponentRightRoundCornerCell = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent right round corner on mouse over
        /// </summary>
        public string ComponentRightRoundCornerCellOver {
            get { return _ComponentRightRoundCornerCellOver; }
            set { _ComponentRightRoundCornerCellOver = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent icon cell
        /// </summary>
        public string ComponentIconCell {
            get { return _ComponentIconCell; }
            set { _ComponentIconCell = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent icon cell on mouse over
        /// </summary>
        public string ComponentIconCellOver {
            get { return _ComponentIconCellOver; }
            set { _ComponentIconCellOver = value; }
        }

        /// <summary>
        /// CSS class to apply to the MenuComponent submenu cell
        /// </summary>
        public string ComponentSubMenuCell {
            get { return _ComponentSubMenuCell; }
            set { _ComponentSubMenuCell = value; }
        }


        /// <summary>
        /// CSS class to apply to the MenuComponent submenu cell on mouse over
        /// </summary>
        public string ComponentSubMenuCellOver {
            get { return _ComponentSubMenuCellOver; }
            set { _ComponentSubMenuCellOver = value; }
        }

        #endregion

        #endregion

        #region Functions methods

        private CSSClasses getDefaultForClass() {
            return new CSSClasses(objectType);
        }

        /// <summary>
        /// Returns true if this CSSClass equals the specified one
        /// </summary>
        /// <param name="obj">parent object</param>
        /// <returns></returns>
        public bool EqualsCSSClass(object obj) {
            if (obj is CSSClasses) {
                CSSClasses CSSClass = (CSSClasses)obj;
                return
                    this.AppliesTo == CSSClass.AppliesTo
                    && this.Component == CSSClass.Component
                    && this.ComponentContentCell == CSSClass.ComponentContentCell
                    && this.ComponentContentCellOver == CSSClass.ComponentContentCellOver
                    && this.ComponentLeftRoundCornerCell == CSSClass.ComponentLeftRoundCornerCell
                    && this.ComponentLeftRoundCornerCellOver == CSSClass.ComponentLeftRoundCornerCellOver
                    && this.ComponentRightRoundCornerCell == CSSClass.ComponentRightRoundCornerCell
                    && this.ComponentRightRoundCornerCellOver == CSSClass.ComponentRightRoundCornerCellOver
                    && this.ComponentIconCell == CSSClass.ComponentIconCell
                    && this.ComponentIconCellOver == CSSClass.ComponentIconCellOver

                    && this.ComponentSubMenuCell == CSSClass.ComponentSubMenuCell
                    && this.ComponentSubMenuCellOver == CSSClass.ComponentSubMenuCellOver
                    && this.ComponentOver == CSSClass.ComponentOver;
            }
            else
                return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if this CSSClass equals the default values
        /// </summary>
        /// <returns>CSSClassEquals</returns>
        public bool equalsToDefault() {
            return EqualsCSSClass(getDefaultForClass());
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new CSSClasses instance with the MenuItem defaults and no associated type.
        /// </summary>
        public CSSClasses()
            : this(typeof(MenuItem)) {
            objectType = null;
        }

        /// <summary>
        /// Creates a new CSSClasses instance whose values are read from the static class properties of the specified menu component type.
        /// </summary>
        /// <param name="menuComponentType">Type derived from ItemBase.</param>
        public CSSClasses(Type menuComponentType) {
            if (!menuComponentType.IsSubclassOf(typeof(ItemBase)) && !menuComponentType.Equals(typeof(ItemBase)))
                throw new MemberNotDerivedFromMenuComponent();
            objectType = menuComponentType;
            while (menuComponentType.GetProperty("Component", typeof(string)) == null && menuComponentType.BaseType != null)
                menuComponentType = menuComponentType.BaseType;

            PropertyInfo[] properties = menuComponentType.GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
            foreach (PropertyInfo property in properties) {
                if (property.PropertyType != typeof(string))
                    continue;
                switch (property.Name.ToLower()) {
                    case "component":
                        Component = property.GetValue(null, null).ToString();
                        break;
                    case "componentover":
                        ComponentOver = property.GetValue(null, null).ToString();
                        break;
                    case "componentcontentcell":
                        ComponentContentCell = property.GetValue(null, null).ToString();
                        break;
                    case "componentcontentcellover":
                        ComponentContentCellOver = property.GetValue(null, null).ToString();
                        break;
                    case "componentleftroundcornercell":
                        ComponentLeftRoundCornerCell = property.GetValue(null, null).ToString();
                        break;
                    case "componentleftroundcornercellover":
                        ComponentLeftRoundCornerCellOver = property.GetValue(null, null).ToString();
                        break;
                    case "componentrightroundcornercell":
                        ComponentRightRoundCornerCell = property.GetValue(null, null).ToString();
                        break;
                    case "componentrightroundcornercellover":
                        ComponentRightRoundCornerCellOver = property.GetValue(null, null).ToString();
                        break;
                    case "componenticoncell":
                        ComponentIconCell = property.GetValue(null, null).ToString();
                        break;
                    case "componenticoncellover":
                        ComponentIconCellOver = property.GetValue(null, null).ToString();
                        break;
                    case "componentsubmenucell":
                        ComponentSubMenuCell = property.GetValue(null, null).ToString();
                        break;
                    case "componentsubmenucellover":
                        ComponentSubMenuCellOver = property.GetValue(null, null).ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a new CSSClasses instance for the specified menu component type with the given CSS classes.
        /// </summary>
        /// <param name="menuComponentType">Type derived from ItemBase.</param>
        /// <param name="Component">CSS class of the component.</param>
        /// <param name="ComponentOver">CSS class of the component on mouse over.</param>
        /// <param name="ComponentContentCell">CSS class of the main cell.</param>
        /// <param name="ComponentContentCellOver">CSS class of the main cell on mouse over.</param>
        /// <param name="ComponentLeftRoundCornerCell">CSS class of the left round corner.</param>
        /// <param name="ComponentLeftRoundCornerCellOver">CSS class of the left round corner on mouse over.</param>
        /// <param name="ComponentRightRoundCornerCell">CSS class of the right round corner.</param>
        /// <param name="ComponentRightRoundCornerCellOver">CSS class of the right round corner on mouse over.</param>
        /// <param name="ComponentIconCell">CSS class of the icon cell.</param>
        /// <param name="ComponentIconCellOver">CSS class of the icon cell on mouse over.</param>
        /// <param name="ComponentSubMenuCell">CSS class of the submenu cell.</param>
        /// <param name="ComponentSubMenuCellOver">CSS class of the submenu cell on mouse over.</param>
        public CSSClasses(Type menuComponentType, string Component, string ComponentOver, string ComponentContentCell, string ComponentContentCellOver, string ComponentLeftRoundCornerCell, string ComponentLeftRoundCornerCellOver, string ComponentRightRoundCornerCell, string ComponentRightRoundCornerCellOver, string ComponentIconCell, string ComponentIconCellOver, string ComponentSubMenuCell, string ComponentSubMenuCellOver) {
            if (!menuComponentType.IsSubclassOf(typeof(ItemBase)) && !menuComponentType.Equals(typeof(ItemBase)))
                throw new MemberNotDerivedFromMenuComponent();
            objectType = menuComponentType;
            while (menuComponentType.GetProperty("Component", typeof(string)) == null && menuComponentType.BaseType != null)
                menuComponentType = menuComponentType.BaseType;

            this.Component = Component;
            this.ComponentOver = ComponentOver;
            this.ComponentContentCell = ComponentContentCell;
            this.ComponentContentCellOver = ComponentContentCellOver;
            this.ComponentLeftRoundCornerCell = ComponentLeftRoundCornerCell;
            this.ComponentLeftRoundCornerCellOver = ComponentLeftRoundCornerCellOver;
            this.ComponentRightRoundCornerCell = ComponentRightRoundCornerCell;
            this.ComponentRightRoundCornerCellOver = ComponentRightRoundCornerCellOver;
            this.ComponentIconCell = ComponentIconCell;
            this.ComponentIconCellOver = ComponentIconCellOver;
            this.ComponentSubMenuCell = ComponentSubMenuCell;
            this.ComponentSubMenuCellOver = ComponentSubMenuCellOver;
        }
        #endregion

        #region Serializations methods

        /// <summary>
        /// Serializes this menu component CSSClass to an Xml element
        /// </summary>
        /// <param name="parentNode">Xml element file like: Xml.XmlElement.</param>
        public void Serialize(ref XmlElement parentNode) {
            parentNode.SetAttribute("ObjectType", ObjectType);
            parentNode.SetAttribute("Component", Component);
            parentNode.SetAttribute("ComponentOver", ComponentOver);
            parentNode.SetAttribute("ComponentContentCell", ComponentContentCell);
            parentNode.SetAttribute("ComponentContentCellOver", ComponentContentCellOver);
            parentNode.SetAttribute("ComponentLeftRoundCornerCell", ComponentLeftRoundCornerCell);
            parentNode.SetAttribute("ComponentLeftRoundCornerCellOver", ComponentLeftRoundCornerCellOver);
            parentNode.SetAttribute("ComponentRightRoundCornerCell", ComponentRightRoundCornerCell);
            parentNode.SetAttribute("ComponentRightRoundCornerCellOver", ComponentRightRoundCornerCellOver);
            parentNode.SetAttribute("ComponentIconCell", ComponentIconCell);
            parentNode.SetAttribute("ComponentIconCellOver", ComponentIconCellOver);
            parentNode.SetAttribute("ComponentSubMenuCell", ComponentSubMenuCell);
            parentNode.SetAttribute("ComponentSubMenuCellOver", ComponentSubMenuCellOver);
        }

        /// <summary>
        /// De-serializes menu component CSSClass to a specified Xml file.
        /// </summary>
        /// <param name="parentNode">Xml element file like: Xml.XmlElement.</param>
        public void Deserialize(XmlElement parentNode) {
            objectType = Type.GetType(parentNode.GetAttribute("ObjectType"));
            Component = parentNode.GetAttribute("Component");
            ComponentOver = parentNode.GetAttribute("ComponentOver");
            ComponentContentCell = parentNode.GetAttribute("ComponentContentCell");
            ComponentContentCellOver = parentNode.GetAttribute("ComponentContentCellOver");
            ComponentLeftRoundCornerCell = parentNode.GetAttribute("ComponentLeftRoundCornerCell");
            ComponentLeftRoundCornerCellOver = parentNode.GetAttribute("ComponentLeftRoundCornerCellOver");
            ComponentRightRoundCornerCell = parentNode.GetAttribute("ComponentRightRoundCornerCell");
            ComponentRightRoundCornerCellOver = parentNode.GetAttribute("ComponentRightRoundCornerCellOver");
            ComponentIconCell = parentNode.GetAttribute("ComponentIconCell");
            ComponentIconCellOver = parentNode.GetAttribute("ComponentIconCellOver");
            ComponentSubMenuCell = parentNode.GetAttribute("ComponentSubMenuCell");
            ComponentSubMenuCellOver = parentNode.GetAttribute("ComponentSubMenuCellOver");
        }

        /// <summary>
        /// Renders this CSSClass to the current writer for internal use.
        /// </summary>
        /// <param name="writer">HTML text writer</param>
        public void Render(HtmlTextWriter writer) {
            if ((AppliesTo.ToLower() == "menuitem" || AppliesTo.ToLower() == "menuseparator") && equalsToDefault())
                writer.Write("'" + AppliesTo + "':'default'");
            else
                writer.Write(
                    "'" + AppliesTo + "':{'c':'" + Component + "', 'c_o':'" + ComponentOver + "', 'c_c':'" + ComponentContentCell + "', 'c_c_o':'" + ComponentContentCellOver + "', 'c_lrc':'" + ComponentLeftRoundCornerCell + "', 'c_lrc_o':'" + ComponentLeftRoundCornerCellOver + "', 'c_rrc':'" + ComponentRightRoundCornerCell + "', 'c_rrc_o':'" + ComponentRightRoundCornerCellOver + "', 'c_i':'" + ComponentIconCell + "', 'c_i_o':'" + ComponentIconCellOver + "', 'c_m':'" + ComponentSubMenuCell + "', 'c_m_o':'" + ComponentSubMenuCellOver + "'}");
        }
        #endregion
    }
}
