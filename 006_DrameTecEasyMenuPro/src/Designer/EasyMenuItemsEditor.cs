using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Reflection;


namespace DrameTec.EasyMenu_Pro.Designer {
    /// <summary>
    /// Class that is used along Menu to provide shielded access to its sensitive members.
    /// </summary>
    public class EasyMenuItemsEditor: System.ComponentModel.Design.CollectionEditor {
        /// <summary>
        /// Represents the class constructor for creating an instance of  the MenuComponentsCollectionEditor class.
        /// </summary>
        /// <param name="type">Specific type of CollectionEditor.</param>
        public EasyMenuItemsEditor(Type type)
            : base(type) {
        }

        /// <summary>
        /// Identifies the dynamic-link library (DLL).<see cref="System.Reflection.TypeFilter"/>
        /// </summary>
        /// <param name="typeObj">System.Type object available to filter</param>
        /// <param name="criteriaObj">Specific object</param>
        /// <returns>True or false if the object type is subclass or no.</returns>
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
                    /*if there's a problem to load a webassembly (when having more projects in one solution)*/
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
        /// Creates a new MenuComponent in the CreateInstance method of the MenuComponentsCollectionEditor and after that a new CSSClasses has to created in order to be added to the collection.
        /// </summary>
        /// <param name="itemType">Represents the DesignMemberAttribute type.</param>
        /// <returns>An instance of MenuComponents.Instance</returns>
        protected override object CreateInstance(Type itemType) {
            object x = base.CreateInstance(itemType);
            ((EasyMenu)Context.Instance).CSSClassesCollection.Add(new CSSClasses(itemType));
            return x;

        }


        /// <summary>
        /// Overwrites the default remove (trash) behaviour in the MenuComponentsCollectionEditor.
        /// </summary>
        /// <param name="instance">Object instance for the collection</param>
        protected override void DestroyInstance(object instance) {
            // this looks a little bit as a constant for design-time acessing. That's because the components are rebuild in design time(every time we are accesing them).
            ((EasyMenu)Context.Instance).Components.removeUnusedClasses();
            base.DestroyInstance(instance);
        }


        /// <summary>
        /// Class that allows the class to create a new instance of  a class of type Icompariler
        /// </summary>
        public class ClassComparer: IComparer {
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
