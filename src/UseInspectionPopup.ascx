<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionPopup" %>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
  <w:SearchRange ID="srInspNo" runat="server" Caption="Inspection # from" Bind="Inspection.InspectionKey" />
  <w:UserControlContainer ID="uccAddress" runat="server">
    <w:EditBox ID="ebStreet" runat="server" Caption="Street" Bind="Inspection.UseApplication.Address.Street" />
  </w:UserControlContainer>
</w:GroupBox>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:SearchGridLayout ID="RG" runat="server">
  <w:Grid ID="gdSearch" runat="server" KeyColumn="Inspection.InspectionKey">
    <w:GridColumn ID="gridColumn1" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" />
    <w:GridColumn ID="gridColumn2" runat="server" Caption="A/P #" Bind="Inspection.UseApplication.ApplicationNumber" />
    <w:GridColumn ID="gridColumn3" runat="server" Caption="Type" Bind="Inspection.InspectionType.Code" />
    <w:GridColumn ID="gridColumn4" runat="server" Caption="Street" Bind="Inspection.UseApplication.Address.Street" />
    <w:GridColumn ID="gridColumn5" runat="server" Caption="Scheduled" Bind="Inspection.ScheduledDateTime" />
    <w:GridColumn ID="gcApplKey" runat="server" Caption="" Bind="Inspection.UseApplication.UseApplicationKey" HideAlways="true" />
  </w:Grid>
</w:SearchGridLayout>
