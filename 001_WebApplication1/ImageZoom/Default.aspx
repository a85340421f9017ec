<%@ Page Language="C#" MasterPageFile="~/Site1.Master" Title="ImageZoom" %>
<%@ Register TagPrefix="iz" Namespace="DrameTec.ImageZoom" Assembly="DrameTec.ImageZoom" %>
<script runat="server">
    void Page_Load(object sender, EventArgs e)
    {
        data.DataSource = new[] {
            new { Url = "~/ImageZoom/images/02.jpg", Title = "Two" },
            new { Url = "~/ImageZoom/images/03.jpg", Title = "Three" },
            new { Url = "~/ImageZoom/images/04.jpg", Title = "Four" } };
        data.DataBind();
    }

    void Gallery_PageChanged(object sender, DrameTec.ImageZoom.PageChangedEventArgs e)
    {
        changed.Text = ((Control)sender).ID + ": page " + e.NewPage + " (" + e.EventInvoker + ")";
    }
</script>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>One image, with a watermark on the big image</h2>
    <iz:ImageZoom ID="single" runat="server" ImageUrl="~/ImageZoom/images/01.jpg" WatermarkText="Sample" Description="One" />
    <h2>A folder, paged by postbacks, thumbnails cached on disk</h2>
    <iz:ImageZoom ID="folder" runat="server" ImageUrl="~/ImageZoom/images" PageSize="2" EnableCacheDirectory="true" OnPageChanged="Gallery_PageChanged" />
    <asp:Label ID="changed" runat="server" />
    <h2>Bound to data, images from the handler</h2>
    <iz:ImageZoom ID="data" runat="server" DataUrlField="Url" DataDescriptionField="Title" PageSize="2" RenderingMode="HttpHandler"
        ThumbnailWidth="0" ThumbnailHeight="60" ImageSizeOptions="0X90,0X0" PageSizeOptions="1" BigImageSize="Custom" BigImageWidth="200" BigImageHeight="150" OnPageChanged="Gallery_PageChanged" />
    <h2>A folder, paged by callbacks</h2>
    <iz:ImageZoom ID="callback" runat="server" ImageUrl="~/ImageZoom/images" PageSize="2" CallbackMode="true" ThumbnailHeight="75" ImageSizeOptions="50X38,100X75,200X150" />
</asp:Content>
