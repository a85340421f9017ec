using System;
using System.Collections;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Reflection;


namespace DrameTec.EasyMenu_Pro.Designer {
    /// <summary>
    /// A CollectionEditor for the CSSClasses collection of Menu containing all types of menu items derived from MenuComponents that are displayed in the collection.
    /// </summary>
    public class MenuComponentsCSSClassesCollectionEditor: System.ComponentModel.Design.CollectionEditor {
        /// <summary>
        /// Constructor for the MenuComponentsCSSClassesCollectionEditor class
        /// </summary>
        /// <param name="type">Specific type of CollectionEditor.</param>
        public MenuComponentsCSSClassesCollectionEditor(Type type)
            : base(type) {
        }

        /// <summary>
        /// Not permit to delete existing CSSClass in CSSClasses collection regardless of the items that are in it.
        /// </summary>
        /// <param name="value"></param>
        // Replies false for each object because we don't want our CSSClasses to be removed/deleted.
        protected override bool CanRemoveInstance(object value) {
            return false;
        }

        /// <summary>
        /// Identifies the dynamic-link library (DLL).<see cref="System.Reflection.TypeFilter"/>
        /// </summary>
        /// <param name="typeObj">System.Type object available to filter</param>
        /// <param name="criteriaObj">Specific object</param>
        /// <returns>Type or class used for every existing submenu component.</returns>
        public static bool MyClassFilter(Type typeObj, object criteriaObj) {
            return typeObj.IsSubclassOf((Type)criteriaObj);
        }

        /// <summary>
        /// Determines which classes are derived from the MenuComponent and these classes are displayed by the PropertyBuilder in the proper dialog.
        /// </summary>
        /// <returns>Array of types that are derived from the MenuComponents</returns>
        protected override Type[] CreateNewItemTypes() {
            ArrayList availableTypes = new ArrayList();
            Assembly[] loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly currentAssembly in loadedAssemblies) {
                try {
                    Module[] currentModules = currentAssembly.GetModules(false);
                    foreach (Module currentModule in currentModules) {
                        availableTypes.AddRange(currentModule.FindTypes(new TypeFilter(MyClassFilter), typeof(ItemBase)));
                    }
                }
                catch {
                }
            }

            uniqueList(availableTypes);
            Type[] availableTypesArray = new Type[availableTypes.Count];
            for (int typeIndex = 0; typeIndex < availableTypes.Count; typeIndex++) {
                availableTypesArray[typeIndex] = (Type)availableTypes[typeIndex];
            }
            return availableTypesArray;
        }

        /// <summary>
        /// Creates a new MenuComponent in the CreateInstance method of the CSSClassesCollectionEditor for the MenuComponentCSSClasses and verifies the class type.
        /// </summary>
        /// <param name="itemType">Represents the DesignMemberAttribute type.</param>
        /// <returns>An instance of MenuComponents.Instance</returns>
        protected override object CreateInstance(Type itemType) {
            if (itemType.IsSubclassOf(typeof(ItemBase)) && ((EasyMenu)Context.Instance).Components.firstIndexOfType(itemType.FullName) != -1)
                return new CSSClasses(itemType);
            else
                return null;
        }

        /// <summary>
        /// Class that allows the class to create a new instance of  a class of type Icompariler
        /// </summary>
        public class ClassComparer: IComparer {
            // classComparer class enables the creation of new instances of Type in order to be compared (as classObj types when used).
            /// <summary>
            /// Compares a Type instance with every item in an ArrayList instance and returns a type that matches.
            /// </summary>
            /// <param name="x">Specific Type instance</param>
            /// <param name="y">Specific object instance</param>
            /// <returns>Returns a integer value type for comparing the two objects.</returns>
            int IComparer.Compare(object x, object y) {
                return ((System.Type)x).Name.CompareTo(((System.Type)y).Name);
            }

        }


        /// <summary>
        /// Removes existing or duplicated classes from the list of available CSSClasses and ItemSeparator, and Contexts.
        /// </summary>
        /// <param name="list">ArrayList instance that contains menu component types </param>
        private void uniqueList(ArrayList list) {
            ClassComparer cc = new ClassComparer();
            list.Sort(cc);
            for (int i = 1; i < list.Count; ) {
                if (((Type)list[i]).Name.Equals(((Type)list[i - 1]).Name))
                    list.RemoveAt(i);
                else
                    i++;
            }
        }
    }
}
