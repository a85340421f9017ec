<%@ Page Title="AJAXPage" Language="C#" MasterPageFile="~/Site1.Master" Inherits="DrameTec.alriLia" %>
<%@ Register Assembly="DrameTec" Namespace="DrameTec" TagPrefix="dt" %>
<script runat="server">
    protected void Page_Init(object sender, EventArgs e) { AllowCSRFCheck = true; }
    protected void Page_Load(object sender, EventArgs e) { Time.Text = DateTime.Now.ToString("HH:mm:ss.fff"); }

    [DrameTec.JSVisible]
    public string Hello(string name, int n, string[] tags) { return "Hello " + name + " " + (n + 1) + " " + string.Join("+", tags); }

    public void Commands(string text)
    {
        ShowAlert(text);
        SetValue("Text1", text);
    }
    public void Go() { Redirect("../Default.aspx", true); }
    public void Open() { OpenWindow("../Default.aspx", "examples"); }
    public void Ask() { ShowConfirmationDialog("Delete it?", "Delete"); }
    public string Delete(bool response) { return response ? "deleted" : "kept"; }
    public void StartClock() { CreateTimer("clock", "Tick", "function(r){document.getElementById('Text1').value=r}", 1000); }
    public void StopClock() { CancelTimer("clock"); }
    public string Tick() { return DateTime.Now.ToString("HH:mm:ss"); }
    public void Fail() { throw new InvalidOperationException("Something failed"); }

    protected void Greet_Click(object sender, EventArgs e) { Greeting.Text = "Hello " + Name.Text; }
    protected void Count_Click(object sender, EventArgs e) { Clicks.Text = (int.Parse("0" + Clicks.Text) + 1).ToString(); }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <script type="text/javascript">
        function call(method) { ob_post.post(null, method, function (r) { if (r != null) document.getElementById("Text1").value = r; }); }
        function updatePanel(id) { ob_post.AddParam("panelId", id); ob_post.post(null, "UpdatePanel"); }
    </script>
    <h2>AJAXPage</h2>
    <p><input type="text" id="Text1" size="40" />
        <input type="button" value="Hello" onclick="Hello('Bob', 41, ['a', 'b'], function (r) { document.getElementById('Text1').value = r; })" />
        <input type="button" value="Alert and set value" onclick="ob_post.AddParam('text', 'Hi there'); call('Commands')" />
        <input type="button" value="Redirect" onclick="call('Go')" />
        <input type="button" value="Open window" onclick="call('Open')" />
        <input type="button" value="Confirm" onclick="call('Ask')" />
        <input type="button" value="Start clock" onclick="call('StartClock')" />
        <input type="button" value="Stop clock" onclick="call('StopClock')" />
        <input type="button" value="Fail" onclick="call('Fail')" /></p>
    <dt:CallbackPanel ID="cp1" runat="server">
        <Content>Rendered at <asp:Label ID="Time" runat="server" />; <span id="ran"></span>
            <script type="text/javascript">document.getElementById("ran").innerHTML = "its script ran";</script></Content>
        <Loading>Loading...</Loading>
    </dt:CallbackPanel>
    <p><input type="button" value="Update panel" onclick="updatePanel('cp1')" />
        <input type="button" value="Update all panels" onclick="ob_post.post(null, 'UpdateAllPanels')" /></p>
    <dt:CallbackPanel ID="cp2" runat="server">
        <Content><asp:TextBox ID="Name" runat="server" />
            <asp:Button ID="Greet" runat="server" Text="Greet" OnClick="Greet_Click" OnClientClick="ob_post.postForm('cp2', this); return false;" />
            <asp:Label ID="Greeting" runat="server" /></Content>
    </dt:CallbackPanel>
    <asp:UpdatePanel ID="up1" runat="server">
        <ContentTemplate><asp:Button ID="Count" runat="server" Text="Count" OnClick="Count_Click" /> <asp:Label ID="Clicks" runat="server" /></ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
