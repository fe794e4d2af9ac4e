<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Application Details</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <h1>Details of <w:Label ID="lblApNumber" runat="server" Bind="UseApplication.ApplicationNumber" /></h1>
    <w:Grid ID="gDetails" runat="server" Bind="UseApplication.ApplicationDetails" EditMethod="OnEditValue" DeleteAccessID="-1">
      <w:GridColumn ID="gcKey" runat="server" Caption="#" Bind="ApplicationDetailKey" />
      <w:GridColumn ID="gcType" runat="server" Caption="Detail" Bind="ApplicationDetailType.Description" />
      <w:GridColumn ID="gcValue" runat="server" Caption="Value" Bind="Value" />
    </w:Grid>
    <w:GroupBox ID="gbDetail" runat="server" Text="Detail">
      <w:Label ID="lblType" runat="server" Bind="ApplicationDetail.ApplicationDetailType.Description" />
      <w:EditBox ID="ebValue" runat="server" Caption="Value" Bind="ApplicationDetail.Value" />
    </w:GroupBox>
    <w:NavigationBar ID="nbDetail" runat="server">
      <w:Button ID="btnSave" runat="server" Text="Save" Method="OnSaveDetail" />
      <w:Button ID="btnSaveClose" runat="server" Text="Save and close" Method="OnSaveAndClose" />
      <w:Button ID="btnClose" runat="server" Text="Close" Method="CloseView" />
    </w:NavigationBar>
  </form>
</body>
</html>
