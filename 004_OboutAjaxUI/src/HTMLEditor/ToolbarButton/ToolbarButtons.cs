/*
 * Toolbar buttons the predefined sets name: Cut, Select all, Insert table, and the vertical
 * separator, which starts a new row of buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Web.UI;

namespace Obout.Ajax.UI.HTMLEditor.ToolbarButton
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.VerticalSeparator", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class VerticalSeparator : CommonButton
    {
        public VerticalSeparator()
            : base(HtmlTextWriterTag.Div)
        {
            Style["clear"] = "both";
        }

        public override Collection<ActiveModeType> ActiveModes
        {
            get { return new Collection<ActiveModeType>() { ActiveModeType.Design, ActiveModeType.Html, ActiveModeType.Preview }; }
        }

        public override string DefaultToolTip
        {
            get { return ""; }
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.Cut", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class Cut : MethodButton
    {
        public override string DefaultToolTip
        {
            get { return "Cut"; }
        }

        protected override int NumberInGlobal
        {
            get { return 12; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_cut");
            base.OnPreRender(e);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ButtonsList(true)]
    [ClientScriptResource("Obout.Ajax.UI.HTMLEditor.ToolbarButton.SelectAll", "Obout.Ajax.UI.HTMLEditor.Toolbar_buttons.ToolbarButtonsCommon.js")]
    public class SelectAll : MethodButton
    {
        public override string DefaultToolTip
        {
            get { return "Select all"; }
        }

        protected override int NumberInGlobal
        {
            get { return 61; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_selectAll");
            base.OnPreRender(e);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    [ToolboxItem(false)]
    [ButtonsList(true)]
    public class InsertTable : OpenPopupButton
    {
        public override string DefaultToolTip
        {
            get { return "Insert table"; }
        }

        protected override int NumberInGlobal
        {
            get { return 41; }
        }

        public override Popups.Popup RelatedPopup
        {
            get
            {
                if (base.RelatedPopup == null)
                    base.RelatedPopup = new Popups.TableProperties();
                return base.RelatedPopup;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterButtonImages("ed_table");
            base.OnPreRender(e);
        }
    }
}
