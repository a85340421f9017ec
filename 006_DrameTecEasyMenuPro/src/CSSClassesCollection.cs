using System;
using System.Collections;
using System.ComponentModel;

namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// Collection of the CSSClasses of a menu, one for each type of menu component it holds.
    /// </summary>
    [Serializable,
    ToolboxItem(false)]
    public class CSSClassesCollection: CollectionBase {
        /// <summary>
        /// Gets or sets the CSSClasses at the specified index.
        /// </summary>
        public CSSClasses this[int index] {
            get { return (CSSClasses)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds the CSSClasses of a menu component type. Classes already held for that type are kept
        /// when the new ones are the defaults, and replaced otherwise.
        /// </summary>
        public int Add(CSSClasses classes) {
            for (int i = 0; i < Count; i++)
                if (this[i].ObjectType == classes.ObjectType) {
                    if (!classes.equalsToDefault())
                        this[i] = classes;
                    return i;
                }
            return List.Add(classes);
        }
    }
}
