/*
 * Adds checks for whether a control sits inside an Obout grid that is handling a callback.
 */
using System;
using System.Web.UI;
using System.Reflection;


namespace DrameTec.ImageZoom
{
    // The script registration lives in Obout.Interface.ScriptManagerHelper (obout_Interface);
    // what stays here names ImageZoom.
    internal class ScriptManagerHelper : Obout.Interface.ScriptManagerHelper
    {
        public ScriptManagerHelper(Control control) : base(control)
        {
        }

        /// <summary>
        /// Walks up the base type chain comparing full type names, and stops with false on reaching
        /// System.Object.
        /// </summary>
        internal static bool IsGridType(Type t)
        {
            if (t.ToString() == "Obout.Grid.Grid") return true;
            if (t.ToString() == "System.Object") return false;
            return IsGridType(t.BaseType);
        }



        /// <summary>
        /// Checks ancestors from the nearest parent upwards. Each grid ancestor is asked through
        /// reflection whether it is in a callback. A grid not in a callback does not end the
        /// search. At the first grid that is in a callback, ImageZoom.GridPageIndex is set to "1"
        /// and the method returns true.
        /// </summary>
        internal static bool IsInsideGridWithCallback(System.Web.UI.Control control)
        {
            System.Web.UI.Control parent = control.Parent;
            while (parent != null)
            {
                Type t = parent.GetType();
                if (IsGridType(t))
                {
                    bool IsInCallBack = (bool)parent.GetType().InvokeMember("IsInCallbackHierarchy", BindingFlags.InvokeMethod, null, parent, new object[] { });
                    if (IsInCallBack)
                    {
                        ImageZoom.GridPageIndex = "1";
                        return true;
                    }
                }
                parent = parent.Parent;
            }
            return false;
        }
    }

}
