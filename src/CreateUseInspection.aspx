<%@ Page Language="C#" Inherits="Welririx.CDR.Use.CreateUseInspection" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Create Use Inspection</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <w:Header ID="hdrCreateUseInspection" runat="server" Text="Create Use Inspection" />
    <w:GroupBox ID="Groupbox2" runat="server" Text="Application">
      <w:EditBox ID="ebApplicationNumber" runat="server" Caption="A/P #" Required="true" Bind="Inspection.UseApplication.ApplicationNumber" PopupMethod="UseApplicationsPopup" />
    </w:GroupBox>
    <w:GroupBox ID="gbInspectionInfo" runat="server" Text="Inspection">
      <w:EditBox ID="ebInspectionType" runat="server" Caption="Inspection type" Required="true" Bind="Inspection.InspectionType.Code" PopupMethod="UseInspectionTypePopup" />
      <w:EditBox ID="ebInspectionDescription" runat="server" Caption="Description" />
      <br />
      <w:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
      <w:EditBox ID="ebLocation" runat="server" Caption="Location" Bind="Inspection.Location" />
      <br />
      <w:EditBox ID="ebCallDateTime" runat="server" Caption="Call date" DataType="DateTime" Bind="Inspection.CallDateTime" />
      <w:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled" DataType="DateTime" Bind="Inspection.ScheduledDateTime" />
      <w:EditBox ID="ebTimePreference" runat="server" Caption="Time preference" Bind="Inspection.TimePreference" />
      <br />
      <w:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.Hours" />
      <w:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same trip inspection #" DataType="Int32" Bind="Inspection.SameTripInspectionNumber" PopupMethod="OnUseInspectionPopup" />
      <br />
      <w:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" PopupMethod="OnResultCodePopup" />
      <w:CheckBox ID="cbPartial" runat="server" Text="Partial inspection" Bind="Inspection.IsPartial" />
      <br />
      <w:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
    </w:GroupBox>
    <w:AttachmentsCtl ID="AttachmentsCtl1" runat="server" Visible="false" />
    <w:NavigationBar ID="nbCreateUseInspection" runat="server">
      <w:Button ID="btnSave" runat="server" Text="Save" Method="SaveUseInspection" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </w:NavigationBar>
    <w:NavigationBar ID="nbCreateUseInspType" runat="server" />
  </form>
</body>
</html>
