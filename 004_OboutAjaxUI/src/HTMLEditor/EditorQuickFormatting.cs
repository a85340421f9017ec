/*
 * A quick-formatting panel for use inside the editor itself: it keeps a reference to its owning
 * Editor, always reports a height of 100% and defaults its width to 150 pixels. Only the Height
 * getter is overridden, so assigned heights reach the base setter while reads still give 100%.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Class which instantiates the internal quickformat that can only be used by 
    /// the built-in Editor.
    /// </summary>
    [
        ToolboxItem(false),
        TypeConverter(typeof(OboutInnerPropertyConverter)),
        TypeDescriptionProvider(typeof(EditorQuickFormattingTypeDescriptionProvider))
    ]
    public sealed class EditorQuickFormatting : QF.QuickFormatting
    {
        /// <summary>
        /// QuickFormatting only child of HTML Editor
        /// </summary>
        private Editor _owner;

        /// <summary>
        /// Gets/Sets editor owner
        /// </summary>
        internal Editor owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Height is fixed to 100%
        /// </summary>
        [DefaultValue(typeof(Unit), "100%")]
        public override Unit Height { get { return Unit.Percentage(100); } }

        /// <summary>
        /// Gets or sets width of the tag styles buttons container.
        /// </summary>
        [
            DefaultValue(typeof(Unit), "150px")
        ]
        public override Unit Width 
        {
            get
            {
                // An empty width is replaced by 150px on first read and written back to the base,
                // so the default is stored and not only reported; an explicit value such as 200px
                // is returned unchanged.
                if (base.Width == Unit.Empty)
                    base.Width = Unit.Pixel(150);
                return base.Width;
            }
            set { base.Width = value; }
        }
    }   
}
