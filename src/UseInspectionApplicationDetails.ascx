<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionApplicationDetails" %>
<w:Grid ID="gridApplicationDetails" runat="server" Bind="Inspection.UseApplication.ApplicationDetails" MultiSelect="true" AddMethod="OnAddDetail">
  <w:GridColumn ID="gcKey" runat="server" Caption="#" Bind="ApplicationDetailKey" />
  <w:GridColumn ID="gridColumn1" runat="server" Caption="Detail" Bind="ApplicationDetailType.Description" />
  <w:GridColumn ID="gcValue" runat="server" Caption="Value" Bind="Value" />
</w:Grid>
<w:Button ID="btnEditDetails" runat="server" Text="Edit application details" Method="OnEditDetail" />
