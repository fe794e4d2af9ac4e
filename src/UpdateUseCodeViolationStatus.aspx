<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UpdateUseCodeViolationStatus" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>Update Code Violation Status</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="Form1" runat="server">
    <w:GroupArea ID="gbViolatedCode" runat="server">
      <w:EditBox ID="ebStatus" runat="server" Caption="Status" />
      <w:EditBox ID="ebViolatedStatusDateTime" runat="server" Caption="Status date" DataType="DateTime" />
    </w:GroupArea>
    <w:GroupBox ID="GroupBox2" runat="server" Text="Comment">
      <w:HTMLComments ID="ebCVComments" runat="server" />
    </w:GroupBox>
    <w:NavigationBar ID="NavigationBar1" runat="server">
      <w:Button ID="btnOk" runat="server" Text="OK" Method="OnUpdateStatusOkay" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnUpdateStatusCancel" />
    </w:NavigationBar>
  </form>
</body>
</html>
