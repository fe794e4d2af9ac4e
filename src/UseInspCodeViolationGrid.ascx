<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspCodeViolationGrid" %>
<w:Grid ID="gInspCodeViols" runat="server" Bind="InspectionCodeViolationCollection|Inspection.InspectionCodeViolations" MultiSelect="true" AddMethod="OnCodeViolationAdd" EditMethod="OnCodeViolationChange">
  <w:GridColumn ID="gcKey" runat="server" Caption="#" Bind="InspectionCodeViolationKey" />
  <w:GridColumn ID="gcType" runat="server" Caption="Violation" Bind="CodeViolationType.Code" />
  <w:GridColumn ID="gcTypeDescription" runat="server" Caption="Description" Bind="CodeViolationType.Description" />
  <w:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="ViolationStatus.Code" />
  <w:GridColumn ID="gcStatusDate" runat="server" Caption="Status date" Bind="StatusDateTime" />
  <w:GridColumn ID="gcLocation" runat="server" Caption="Location" Bind="Location" />
  <w:GridColumn ID="gcComments" runat="server" Caption="Comments" Bind="Comments" />
</w:Grid>
<w:EditBox ID="ebCVType" runat="server" Caption="Look up a violation type" PopupMethod="UseCVTypePopup" /><br />
<w:Label ID="lblUpdateStatus" runat="server" Text="Update the status of the ticked violations:" AssociatedControlID="btnUpdateStatus" />
<w:Button ID="btnUpdateStatus" runat="server" Text="Update status" Method="OnClickUpdateStatus" />
