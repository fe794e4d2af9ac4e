<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspectionDetailLog" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Inspection Detail Log</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:GroupBox ID="GroupBox1" runat="server" Text="Inspection detail">
      <w:EditBox ID="ebDescription" runat="server" Caption="Detail" Enabled="false" Bind="Detail.InspectionDetailType.Description" />
    </w:GroupBox>
    <w:Grid ID="gDetailsLog" runat="server" Bind="DetailLog" DeleteAccessID="-1">
      <w:GridColumn ID="gridColumn1" runat="server" Caption="When" Bind="LogDateTime" />
      <w:GridColumn ID="gridColumn2" runat="server" Caption="Who" Bind="EmployeeID" />
      <w:GridColumn ID="gridColumn3" runat="server" Caption="Entry" Bind="Text" />
    </w:Grid>
    <w:NavigationBar ID="nbDetail" runat="server">
      <w:Button ID="button1" runat="server" Text="Close" Method="CloseView" />
    </w:NavigationBar>
  </form>
</body>
</html>
