<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" Applet="Welririx.CDR.Use.UseInspectionCheckToDoListApplet" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Use Inspections To Do</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <h1>Use inspections to do</h1>
    <w:EditBox ID="ebInspector" runat="server" Caption="Inspector" PopupMethod="InspectorPopupSearch" />
    <w:Button ID="btnReload" runat="server" Text="List" Method="ReloadInspection" />
    <w:Grid ID="gUseInspections" runat="server" />
  </form>
</body>
</html>
