<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspectionDeleteConfirm" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Inspection Delete Confirm</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:GroupBox ID="GroupBox1" runat="server" Text="Delete inspection">
      <w:Label ID="lblUseDeleteConfirm" runat="server" />
    </w:GroupBox>
    <w:NavigationBar ID="NavigationBar1" runat="server">
      <w:TextButton ID="tbUseDeleteConfirm" runat="server" Text="OK" Method="OnDeleteConfirmOK" />
      <w:TextButton ID="tbUseDeleteCancel" runat="server" Text="Cancel" Method="OnDeleteConfirmCancel" />
    </w:NavigationBar>
  </form>
</body>
</html>
