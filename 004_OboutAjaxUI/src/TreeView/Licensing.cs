/*
 * Answers evaluation-period checks for the tree view against the local clock: whether the trial
 * has expired, whether rendering is still allowed, and the HTML notice to show once expired.
 */
using System;

namespace Obout.Ajax.UI.TreeView
{
    internal static class Licensing
    {
        internal static bool isExpired()
        {
            return DateTime.Compare(DateTime.Now, new DateTime(2010, 10, 5)) >= 0;
        }

        internal static bool AllowToRenderControl()
        {
            // This cutoff is later than isExpired's, so for a span the control reports expired yet
            // still renders.
            return DateTime.Compare(DateTime.Now, new DateTime(2010, 11, 2)) < 0;
        }

        internal static string GetExpirationMessage()
        {
            return "<div style=\"font:11px verdana; background-color:white; border:3px solid #cccccc; color:#666666; width:160px; text-align:center;\" align=center>&nbsp;<br><a href=\"http://www.vendor.example\">vendor.example</a><br>&nbsp;<br>Evaluation has expired.<br><a href=\"http://www.vendor.example/store/purchase.aspx\">Info... </a><br>&nbsp;</div> ";
        }
    }
}
