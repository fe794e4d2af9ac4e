<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspectionRecordCodeViolations" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Record Code Violation</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="Form1" runat="server">
    <w:GroupArea ID="gbCodeViolationSearch" runat="server">
      <w:EditBox ID="ebCodeViol" runat="server" Caption="Violation" Bind="CodeViolationType.Code" />
      <w:EditBox ID="ebCVGroup" runat="server" Caption="Group" Bind="CodeViolationType.GroupName" />
      <w:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="CodeViolationType.Description" />
      <w:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" Checked="true" />
      <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
    </w:GroupArea>
    <w:GroupArea ID="gbCodeViolationSearchGrid" runat="server">
      <w:Grid ID="gdSearch" runat="server" KeyColumn="CodeViolationType.CodeViolationTypeKey">
        <w:GridColumn ID="gcCodeViol" runat="server" Caption="Violation" Bind="CodeViolationType.Code" />
        <w:GridColumn ID="gcCVGrp" runat="server" Caption="Group" Bind="CodeViolationType.GroupName" />
        <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="CodeViolationType.Description" />
        <w:GridColumn ID="gcCodeViolText" runat="server" Caption="Text" Bind="CodeViolationType.ViolationText" />
        <w:GridColumn ID="gcEffDate" runat="server" Caption="Effective" Bind="CodeViolationType.EffectiveDate" />
        <w:GridColumn ID="gcExpDate" runat="server" Caption="Expires" Bind="CodeViolationType.ExpireDate" />
      </w:Grid>
    </w:GroupArea>
    <w:GroupArea ID="gbViolatedCode" runat="server">
      <w:EditBox ID="ebViolatedDateTime" runat="server" Caption="Violated on" DataType="DateTime" Required="true" Bind="InspectionCodeViolation.ViolatedDateTime" />
      <w:EditBox ID="ebViolatedStatus" runat="server" Caption="Status" Required="true" Bind="InspectionCodeViolation.ViolationStatus.Code" />
      <w:EditBox ID="ebViolatedStatusDateTime" runat="server" Caption="Status date" DataType="DateTime" Bind="InspectionCodeViolation.StatusDateTime" />
      <w:EditBox ID="ebViolatedLocation" runat="server" Caption="Location" Bind="InspectionCodeViolation.Location" />
    </w:GroupArea>
    <w:GroupBox ID="gbHtmlComments" runat="server" Text="Comments">
      <w:HTMLComments ID="htmlCodeViolationComments" runat="server" Bind="InspectionCodeViolation.Comments" />
    </w:GroupBox>
    <w:NavigationBar ID="NavigationBar1" runat="server">
      <w:Button ID="btnSave" runat="server" Text="Save" Method="OnCodeViolationSave" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCodeViolationCancel" />
    </w:NavigationBar>
  </form>
</body>
</html>
