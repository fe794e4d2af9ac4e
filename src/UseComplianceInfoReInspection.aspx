<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Schedule Re-Inspection</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:GroupBox ID="gbReInspection" runat="server" Text="Schedule re-inspection">
      <w:EditBox ID="ebReScheduledDateTime" runat="server" Caption="Scheduled" DataType="DateTime" Required="true" Bind="ReInspection.ScheduledDateTime" />
      <w:EditBox ID="ebReAssignedTo" runat="server" Caption="Inspector" Bind="ReInspection.AssignedTo.EmployeeID" />
      <w:HTMLComments ID="hcReComments" runat="server" Caption="Comments" Bind="ReInspection.Comments" />
    </w:GroupBox>
    <w:GroupBox ID="gbCompliance" runat="server" Text="Compliance of the open code violations">
      <w:EditBox ID="EBViolationStatus" runat="server" Caption="Violation status" Required="true" Bind="InspectionCodeViolation.ViolationStatus.Code" />
      <w:EditBox ID="EBStatusDateTime" runat="server" Caption="Status date" DataType="DateTime" Bind="InspectionCodeViolation.StatusDateTime" />
    </w:GroupBox>
    <w:NavigationBar ID="nbReInspection" runat="server">
      <w:Button ID="btnOk" runat="server" Text="OK" Method="OnReInspectionOkay" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </w:NavigationBar>
  </form>
</body>
</html>
