<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspCodeViolation" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Code Violation</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:GroupBox ID="GroupBox5" runat="server" Text="Code violation">
      <w:EditBox ID="ebCodeViolation" runat="server" Caption="Violation" Enabled="false" Bind="InspectionCodeViolation.CodeViolationType.Code" />
      <w:EditBox ID="Editbox1" runat="server" Caption="Description" Enabled="false" Bind="InspectionCodeViolation.CodeViolationType.Description" /><br />
      <w:EditBox ID="ebCodeViolDateTime" runat="server" Caption="Violated on" DataType="DateTime" Required="true" Bind="InspectionCodeViolation.ViolatedDateTime" />
      <w:EditBox ID="ebCodeViolStatus" runat="server" Caption="Status" Required="true" Bind="InspectionCodeViolation.ViolationStatus.Code" />
      <w:EditBox ID="ebCodeViolStatusDateTime" runat="server" Caption="Status date" DataType="DateTime" Bind="InspectionCodeViolation.StatusDateTime" />
      <w:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="InspectionCodeViolation.Location" /><br />
      <w:HTMLComments ID="HTMLComments2" runat="server" Caption="Comments" Bind="InspectionCodeViolation.Comments" />
    </w:GroupBox>
    <w:NavigationBar ID="NBUseConditions" runat="server">
      <w:Button ID="btnSave" runat="server" Text="Save" Method="OnCodeViolationSave" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCodeViolationCancel" />
    </w:NavigationBar>
  </form>
</body>
</html>
