<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Use Application Status</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <w:GroupBox ID="gbStatus" runat="server" Text="Status">
      <w:Label ID="lblMessage" runat="server" />
      <w:Button ID="btnLink" runat="server" Text="Open" Method="OnOpenLink" />
      <w:Label ID="lblNote" runat="server" />
    </w:GroupBox>
    <w:NavigationBar ID="nbStatus" runat="server">
      <w:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
    </w:NavigationBar>
  </form>
</body>
</html>
