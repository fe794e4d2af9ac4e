<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Use Application</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <w:GroupBox ID="gbApplication" runat="server" Text="Use application">
      <p>A/P # <w:Label ID="lblApNumber" runat="server" Bind="UseApplication.ApplicationNumber" />
        (<w:Label ID="lblType" runat="server" Bind="UseApplication.ApplicationType.ApplicationType" />),
        status <w:Label ID="lblStatus" runat="server" Bind="UseApplication.UseApplicationStatus.Code" /></p>
      <p><w:Label ID="lblDescription" runat="server" Bind="UseApplication.Description" /></p>
      <p>Address <w:Label ID="lblStreet" runat="server" Bind="UseApplication.Address.Street" />,
        <w:Label ID="lblCity" runat="server" Bind="UseApplication.Address.City" /></p>
      <p>Expires <w:Label ID="lblExpires" runat="server" Bind="UseApplication.ExpireDateTime" /></p>
    </w:GroupBox>
    <w:NavigationBar ID="nbViewer" runat="server">
      <w:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
    </w:NavigationBar>
  </form>
</body>
</html>
