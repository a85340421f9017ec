/*
 * A MethodButton whose global number is assigned inside the assembly through the write-only
 * SetNumberInGlobal. Until that happens it reports -1.
 */
namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    internal class MethodButtonInternal:MethodButton
    {
        protected override int NumberInGlobal
        {
            get
            {
                return numberInGlobal;
            }
        }

        int numberInGlobal = -1;
        internal int SetNumberInGlobal { set { numberInGlobal = value; } }
    }
}
