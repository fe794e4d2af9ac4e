<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspectionRecordResult" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Record Result</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <w:GroupBox ID="GroupBox1" runat="server" Text="Inspection">
      <w:EditBox ID="ebInspectionNo" runat="server" Caption="Inspection #" Enabled="false" Bind="Inspection.InspectionKey" />
      <w:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Enabled="false" Bind="Inspection.UseApplication.ApplicationNumber" />
      <w:EditBox ID="ebInspectionType" runat="server" Caption="Type" Enabled="false" Bind="Inspection.InspectionType.Code" />
      <w:EditBox ID="ebInspTypeNo" runat="server" Caption="Type #" Enabled="false" Bind="Inspection.InspectionTypeNumber" />
      <w:EditBox ID="ebLocation" runat="server" Caption="Location" Enabled="false" Bind="Inspection.Location" />
      <w:EditBox ID="ebReviewNo" runat="server" Caption="Scheduled" Enabled="false" Bind="Inspection.ScheduledDateTime" />
    </w:GroupBox>
    <w:TabPane ID="tpResultInfo" runat="server">
      <w:TabPage ID="tpgResults" runat="server" Text="Result" Moniker="Welririx.CDR.Use.UseInspectionRecordResultApplet" Method="Rule_swpResults" />
      <w:TabPage ID="tpgComments" runat="server" Text="Comments" Moniker="Welririx.CDR.Use.UseInspectionRecordResultApplet" Method="Rule_swpComments" />
      <w:TabPage ID="tpgCodeViolations" runat="server" Text="Code violations" Moniker="Welririx.CDR.Use.UseInspectionRecordResultApplet" Method="Rule_swpCodeViolations" />
      <w:TabPage ID="tpgApplViewer9" runat="server" Text="Inspection details" Moniker="Welririx.CDR.Use.UseInspectionRecordResultApplet" Method="Rule_swpInspectionDetails" />
      <w:TabPage ID="tpgApplViewer8" runat="server" Text="Application details" Moniker="Welririx.CDR.Use.UseInspectionRecordResultApplet" Method="Rule_swpApplicationDetails" />
      <w:TabPage ID="tpgAttachments" runat="server" Text="Attachments" Moniker="Welririx.CDR.Use.UseInspectionRecordResultApplet" Method="Rule_swpAttachments" />
    </w:TabPane>
    <w:NavigationBar ID="nbUseInspectionRecordResult" runat="server">
      <w:Button ID="btnAssignInspection" runat="server" Text="Save" Method="OnRecordResultSave" />
      <w:Button ID="btnSaveClose" runat="server" Text="Save and close" Method="OnClickRecordCodeViolationSaveAndClose" />
      <w:Button ID="button1" runat="server" Text="Previous" Method="OnInfoPrevious" />
      <w:Button ID="button2" runat="server" Text="Next" Method="OnInfoNext" />
      <w:Button ID="btnApplication" runat="server" Text="Application" Method="OnApplicationViewer" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </w:NavigationBar>
  </form>
</body>
</html>
