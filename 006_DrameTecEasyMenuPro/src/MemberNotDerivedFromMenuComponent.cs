using System;

namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// Class the represents an exception that is thrown when wrong objects are used.
    /// </summary>
    public class MemberNotDerivedFromMenuComponent : Exception {
        /// <summary>
        /// Represent an exception that is thrown when an object that isn't MenuItem is used in an operation who's expecting a MenuItem.
        /// </summary>
        public MemberNotDerivedFromMenuComponent() {
        }
    }
}
