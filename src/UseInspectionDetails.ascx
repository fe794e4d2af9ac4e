<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionDetails" %>
<w:Grid ID="gridInspectionDetails" runat="server" Bind="Inspection.InspectionDetails" MultiSelect="true" AddMethod="OnAddInspectionDetail">
  <w:GridColumn ID="gcKey" runat="server" Caption="#" Bind="InspectionDetailKey" Zoom="Welririx.CDR.Use.UseInspectionDetailLogApplet" />
  <w:GridColumn ID="gridColumn1" runat="server" Caption="Detail" Bind="InspectionDetailType.Description" />
  <w:GridColumn ID="gcValue" runat="server" Caption="Value" Bind="Value" />
</w:Grid>
