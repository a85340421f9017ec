/*
 * Prebuilds a group of three background-color buttons in its constructor. It hides the inherited
 * Buttons collection from the designer, so those preset buttons are neither shown in the property
 * grid nor serialized.
 */
#region Using directives

using System;
using System.Collections.ObjectModel;
using System.Web.UI;

using System.ComponentModel;

#endregion


namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
	/// <summary>
    /// ButtonsGroup which contains buttons to work with background color
    /// </summary>
	[ButtonsList(true)]
	public class BackColorGroup : ButtonsGroup
    {
        #region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="BackColorGroup"/> class.
		/// </summary>
        public BackColorGroup()
        {
            FixedBackColor fbc = new FixedBackColor();
            // The ID is assigned before the selector is created because the selector is linked to
            // this button through FixedColorButtonID using that ID.
            fbc.ID = "FixedBackColor";

            Buttons.Add(fbc);

            BackColorSelector bcs = new BackColorSelector();
            bcs.FixedColorButtonID = fbc.ID;
            Buttons.Add(bcs);

            // The order of the Add calls is the left-to-right order, since ButtonsGroup puts each
            // button in its own table cell in collection order.
            Buttons.Add(new BackColorClear());
        }
        #endregion


        #region Overriden properties

        #region Buttons

		/// <summary>
		/// Gets collection of inner buttons
		/// </summary>
		[NotifyParentProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[PersistenceMode(PersistenceMode.Attribute)]
		public override Collection<CommonButton> Buttons
        {
			get
			{
				return base.Buttons;
			}
        }
        #endregion

        #endregion
    }
}
