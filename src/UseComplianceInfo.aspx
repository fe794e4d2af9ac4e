<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseComplianceInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Compliance Information</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:TextTemplate ID="ttComplianceInfo" runat="server" Text="&lt;p&gt;The open code violations get this status.&lt;/p&gt;" />
    <w:EditBox ID="EBViolationStatus" runat="server" Caption="Violation status" Required="true" Bind="InspectionCodeViolation.ViolationStatus.Code" />
    <w:EditBox ID="EBStatusDateTime" runat="server" Caption="Status date" DataType="DateTime" Bind="InspectionCodeViolation.StatusDateTime" />
    <w:NavigationBar ID="NBUseComplianceInfo" runat="server">
      <w:Button ID="btnOk" runat="server" Text="OK" Method="OnComplyOkay" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </w:NavigationBar>
  </form>
</body>
</html>
