/*
 * An abstract image button that switches the editor to the mode named by a subclass's ActiveMode.
 * It always reports itself as a status button and is available in all three editor modes. It sends
 * its target mode to the client component as the "activeMode" property.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.ModeButton", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public abstract class ModeButton : ImageButton
    {
        /// <summary>
        /// Gets value indicating  mode, to which editor will be set
        /// after pushing on button.
        /// </summary>
        [Category("Behavior")]
        public abstract ActiveModeType ActiveMode
        {
            get;
        }


        /// <summary>
        /// Gets whether button is always in pressed state.
        /// </summary>
        protected override bool IsStatus
        {
            get
            {
                return true;
            }
        }

        public override System.Collections.ObjectModel.Collection<ActiveModeType> ActiveModes
        {
            get
            {
                // A new collection is built on each read, so adding to the returned collection
                // does not change the button's modes.
                return new Collection<ActiveModeType>
                {
                    ActiveModeType.Design,
                    ActiveModeType.Html,
                    ActiveModeType.Preview
                };
            }
        }


        protected override bool DoooSerializeActiveModesIds()
        {
            // Returns false only when ActiveModesIds is exactly "0;1;2"; any other string makes it
            // return true.
            return ActiveModesIds != "0;1;2";
        }

        protected override void DescribeComponent(ScriptComponentDescriptor descriptor)
        {
            base.DescribeComponent(descriptor);

            // The property is added after the base properties, so the client object receives
            // activeMode alongside them.
            descriptor.AddProperty("activeMode", ActiveMode);
        }
    }
}
