/*
 * Builds the design-time preview HTML for an EasyMenu: a link to the menu's style sheet, then a
 * div carrying the menu's CSS class, ID and width around a borderless table with one content cell
 * per component and, when icons are used, a 20px spacer cell on the icon side. Horizontal menus
 * put every cell in one row, while vertical menus get one row per component. An empty component
 * list and any exception both fall back to the base designer's placeholder HTML.
 */
using System;
using System.Web.UI.Design;

namespace DrameTec.EasyMenu_Pro.Designer {
    /// <summary>
    /// EasyMenuDesigner that's display components in design-time as HTML
    /// </summary>
    public sealed class EasyMenuDesigner: ControlDesigner {
        /// <summary>
        /// Overrides the default HTML returned by the designer.
        /// </summary>
        /// <returns>The HTML representation of the menu components (the design-time HTML version of the component).</returns>
        public override string GetDesignTimeHtml() {
            try {
                string innerHtml = string.Empty;
                EasyMenu component = (EasyMenu)Component;
                // Returning here skips all markup, so the user sees the hint placeholder instead
                // of an empty table.
                if (component.Components.Count == 0)
                    return GetEmptyDesignTimeHtml();

                System.Text.StringBuilder sbResult = new System.Text.StringBuilder();

                // An empty StyleFolder falls back to "/emstyles/styles", giving the href
                // "/emstyles/styles/style.css".
                sbResult.Append("<link rel='stylesheet' type='text/css' href='" + (component.StyleFolder != string.Empty ? component.StyleFolder : "/emstyles/styles") + "/style.css'>");

                sbResult.Append("<div" +
                    (component.CSSMenu != string.Empty ? " class='" + component.CSSMenu + "'" : "") +
                    " id='" + component.ID + "' style='width:" + component.Width + ";'>");

                sbResult.Append("<table cellpadding=0 cellspacing=0 border=0 width='100%' style='background-color:transparent;'>");
                // A horizontal menu opens its single row here and closes it after the loop; a
                // vertical menu opens and closes a row per item inside the loop instead.
                if (component.Position == MenuPosition.Horizontal)
                    sbResult.Append("<tr>");
                for (int i = 0; i < component.Components.Count; i++) {
                    if (component.Position == MenuPosition.Vertical)
                        sbResult.Append("<tr>");

                    // The spacer gets a left border only in vertical menus or on the first item,
                    // and a top border only in horizontal menus or on the first item, so
                    // neighbouring cells do not draw doubled borders.
                    if (component.UseIcons && component.IconsPosition == MenuIconsPosition.Left) {
                        sbResult.Append("<td style=\"" +
                            (component.Position != MenuPosition.Vertical && i != 0 ? "" : "border-left:1px solid A7A6AA;") +
                            "border-bottom:1px solid A7A6AA; " +
                            (component.Position != MenuPosition.Horizontal && i != 0 ? "" : "border-top: 1px solid A7A6AA; ") +
                            "font-size: 1px; width: 20px;\">&nbsp;</td>");
                    }

                    // Left-border example: a horizontal menu without icons gives item 0 a left
                    // border, because "UseIcons || i != 0" is false, but item 1 gets none. With
                    // left icons, an item that disallows icons also loses its left border; with
                    // right icons, such an item loses its right border.
                    sbResult.Append("<td style=\"" +
                        (component.Position != MenuPosition.Vertical && (component.UseIcons || i != 0) && (component.Position != MenuPosition.Horizontal || component.IconsPosition != MenuIconsPosition.Left || component.UseIcons == false) && (i != 0 || component.Position != MenuPosition.Horizontal || component.IconsPosition != MenuIconsPosition.Right || component.UseIcons == false) ? "" : (component.UseIcons == true && component.IconsPosition == MenuIconsPosition.Left && component.Components[i].AllowsIcon == false) ? "" : "border-left:1px solid A7A6AA;") +
                        (component.UseIcons == true && component.IconsPosition == MenuIconsPosition.Right && component.Components[i].AllowsIcon == false ? "" : "border-right:1px solid A7A6AA;") +
                        "border-bottom:1px solid A7A6AA; " +
                        (component.Position != MenuPosition.Horizontal && i != 0 ? "" : "border-top: 1px solid A7A6AA; ") +
                        "\">");
                    // Components with no InnerHtml are labelled by their ID so every cell shows
                    // some text.
                    innerHtml = component.Components[i].InnerHtml == string.Empty ?
                        component.Components[i].ID :
                        component.Components[i].InnerHtml;
                    // Only a disabled MenuItem is shaded grey; other component types always render
                    // white.
                    sbResult.Append("<div style=\"font:11px Tahoma; background-color:" +
                        (component.Components[i] is MenuItem && ((MenuItem)component.Components[i]).Disabled ? "DEDEDE" : "white") +
                        "; padding:5px; \">" + innerHtml + "</div>");
                    sbResult.Append("</td>");
                    if (component.UseIcons && component.IconsPosition == MenuIconsPosition.Right)
                        sbResult.Append("<td style=\"font-size: 1px; width: 20px;border-right:1px solid A7A6AA; border-bottom:1px solid A7A6AA; " +
                            (component.Position != MenuPosition.Horizontal && i != 0 ? "" : "border-top: 1px solid A7A6AA; ") +
                            "\">&nbsp;</td>");

                    if (component.Position == MenuPosition.Vertical)
                        sbResult.Append("</tr>");

                }
                if (component.Position == MenuPosition.Horizontal)
                    sbResult.Append("</tr>");
                sbResult.Append("</table>");
                sbResult.Append("</div>");
                return sbResult.ToString();
            }
            catch (Exception ex) {
                // Any failure, including Component not being an EasyMenu, becomes the error
                // placeholder.
                return GetErrorDesignTimeHtml(ex);
            }
        }

        /// <summary>
        /// Overrides the error HTML returned by the designer.
        /// </summary>
        /// <param name="e">The exception to display HTML values.</param>
        /// <returns>The error HTML to display.</returns>
        protected override string GetErrorDesignTimeHtml(Exception e) {
            // Only the exception message reaches the placeholder, not its stack trace.
            return CreatePlaceHolderDesignTimeHtml(e.Message);
        }

        /// <summary>
        /// Overrides the empty HTML returned by the designer.
        /// </summary>
        /// <returns>The empty HTML to display modified design.</returns>
        protected override string GetEmptyDesignTimeHtml() {
            return CreatePlaceHolderDesignTimeHtml("Use <b>Components</b> property to create menu items.");
        }
    }
}
