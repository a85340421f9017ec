/*
 * Applies one of three named visual styles to a tree control by setting its CSS class from the
 * name the format was created with.
 */
using System.Web.UI.Design;

namespace Obout.Ajax.UI.TreeView
{
    /// <summary>
    /// A designer class that extends the DesignerAutoFormat class.
    /// </summary>
    internal class OboutTreeAutoFormat : DesignerAutoFormat
    {
        /// <summary>
        /// The name both labels the format and selects the class in Apply. A name other than None,
        /// MSDN or Vista makes Apply do nothing.
        /// </summary>
        public OboutTreeAutoFormat(string name)
            : base(name)
        { 
        }

        /// <summary>
        /// Sets the theme for the Tree control.
        /// </summary>
        /// <param name="ctl">An object of class Tree (can be viewed as a base class from the point of view of this method).</param>
        public override void Apply(System.Web.UI.Control ctl)
        {
            // if the control is an Obout Tree
            if (ctl is Tree)
            {
                // Only Tree controls reach this point, and any other control passes through Apply
                // unchanged.
                Tree tree = ctl as Tree;
                
                // object was initialized with the name "None"
                if (this.Name == "None")
                {
                    // Clearing the class removes one set by an earlier format. Names are compared
                    // case-sensitively, so "none" matches no branch.
                    tree.CssClass = "";
                }

                // object was initialized with the name "MSDN"
                else if (this.Name == "MSDN")
                {
                    tree.CssClass = "msdn";
                }

                // object was initialized with the name "Vista"
                else if (this.Name == "Vista")
                {
                    tree.CssClass = "vista";
                }
            }
        }      

    }
}
