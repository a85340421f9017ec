<%@ Page Title="Editor" Language="C#" MasterPageFile="~/Site1.Master" UICulture="auto" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.HTMLEditor" TagPrefix="ed" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.HTMLEditor.ToolbarButton" TagPrefix="btn" %>
<%@ Register Assembly="obout_Ajax_UI" Namespace="Obout.Ajax.UI.HTMLEditor.ContextMenu" TagPrefix="cm" %>
<script runat="server">
    protected void Page_Init(object sender, EventArgs e)
    {
        Editor1.EditPanel.ContentChanged += delegate { Log.Text += "ContentChanged; "; };
        Editor1.EditPanel.Command += delegate(object s, CommandEventArgs c) { Log.Text += "Command " + c.CommandName + " " + c.CommandArgument + "; "; };
        // a predefined button that the Lite set does not hold
        if (Request.QueryString["remove"] != null)
            Editor2.TopToolbar.RemovePredefinedButtons.Add(new InsertTable());
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
            Editor1.Content = "<p>Hello <b>world</b> &amp; all</p>";
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        Shown.Text = Server.HtmlEncode(Editor1.Content);
        Plain.Text = Server.HtmlEncode(Editor1.PlainText);
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h2>Editor</h2>
    <ed:EditorPopupHolder ID="Holder" runat="server" ChangingOnLoad="true" />
    <ed:Editor ID="Editor1" runat="server" Height="300px" Width="100%" PopupHolderID="Holder" ShowQuickFormatting="true">
        <BottomToolbar ShowSubmitButton="true" ShowCancelButton="true">
            <AddButtons>
                <btn:CommandButton CommandName="Save" CommandArgument="draft" Text="Save draft" />
            </AddButtons>
        </BottomToolbar>
        <EditPanel>
            <ContextMenu>
                <RemovePredefinedItems><cm:CutItem /></RemovePredefinedItems>
                <EditPredefinedItems><cm:EditLinkItem ToolTip="Change the link" /></EditPredefinedItems>
                <AddItems><cm:SeparatorItem /></AddItems>
            </ContextMenu>
        </EditPanel>
    </ed:Editor>
    <asp:RequiredFieldValidator ID="Required" runat="server" ControlToValidate="Editor1" ErrorMessage="The content is required" />
    <p>Content: <asp:Label ID="Shown" runat="server" /><br />
        Plain text: <asp:Label ID="Plain" runat="server" /><br />
        Events: <asp:Label ID="Log" runat="server" EnableViewState="false" /></p>
    <h3>Lite toolbar, starting in HTML mode, sharing the popup holder</h3>
    <ed:Editor ID="Editor2" runat="server" Height="200px" Width="100%" PopupHolderID="Holder">
        <EditPanel ActiveMode="Html" />
        <TopToolbar Appearance="Lite">
            <RemovePredefinedButtons><btn:StrikeThrough /></RemovePredefinedButtons>
            <EditPredefinedButtons><btn:Bold ToolTip="Strong" /></EditPredefinedButtons>
            <AddButtons><btn:InsertTable /></AddButtons>
        </TopToolbar>
    </ed:Editor>
    <h3>Toolbar from a template</h3>
    <ed:Editor ID="Editor3" runat="server" Height="150px" Width="100%">
        <TopToolbar Appearance="Custom" ButtonsTemplate="buttons.xml" />
        <BottomToolbar ShowHtmlTextButton="false" ShowFullScreenButton="true" />
    </ed:Editor>
</asp:Content>
