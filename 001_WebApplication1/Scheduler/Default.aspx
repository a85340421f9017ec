<%@ Page Title="Scheduler" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Culture="en-US" ValidateRequest="false" %>
<%@ Register TagPrefix="dt" Namespace="DrameTec.Scheduler" Assembly="DrameTec.Scheduler" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Data.Common" %>
<script runat="server">
    // The calendar's data (web.config: connection string Scheduler): App_Data/Scheduler.db, made from
    // App_Data/Scheduler.sql when missing.
    // The control needs Login on every request, its callbacks included; user 1 is made on first use.
    // Request validation is off: the callback's XML writes [ and ] in user text as &#91; and &#93;.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!File.Exists(Server.MapPath("~/App_Data/Scheduler.db")))
            using (DbConnection c = DbProviderFactories.GetFactory(Scheduler1.ProviderName).CreateConnection())
            {
                c.ConnectionString = Scheduler1.ConnectionString;
                c.Open();
                DbCommand cmd = c.CreateCommand();
                cmd.CommandText = File.ReadAllText(Server.MapPath("~/App_Data/Scheduler.sql"));
                cmd.ExecuteNonQuery();
            }
        if (!Scheduler1.Login("1"))
        {
            DrameTec.Scheduler.UserSettings user = new DrameTec.Scheduler.UserSettings();
            user.UserID = "1";
            Scheduler1.newUser(user);
            Scheduler1.Login("1");
        }
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Scheduler</h2>
    <dt:Scheduler ID="Scheduler1" runat="server" StyleFolder="~/Scheduler/styles/default"
        ConnectionString="<%$ ConnectionStrings:Scheduler %>" ProviderName="<%$ ConnectionStrings:Scheduler.ProviderName %>"
        EventsTableName="Events" CategoriesTableName="Categories" UserSettingsTableName="UserSettings"
        AllowOverLappingEvents="false" Width="900" Height="560" />
</asp:Content>
