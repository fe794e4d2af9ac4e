<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
  <w:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="Inspection.UseApplication.ApplicationNumber" PopupMethod="UseApplicationsPopup" />
  <w:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" PopupMethod="ShowInspectionAppTypePopup" />
  <w:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
  <w:SearchRange ID="srScheduledDate" runat="server" Caption="Scheduled from" Bind="Inspection.ScheduledDateTime" />
  <w:CheckBox ID="cbNoResultRecorded" runat="server" Text="No result recorded" />
</w:GroupBox>
<w:NavigationBar ID="nbSearchUseInsp" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnDelete" runat="server" Text="Delete" Method="OnDeleteInspection" />
</w:NavigationBar>
<w:SearchGridLayout ID="RG" runat="server">
  <w:Grid ID="gUseInspections" runat="server" KeyColumn="Inspection.InspectionKey">
    <w:GridColumn ID="gcInspKey" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" />
    <w:GridColumn ID="gcApNumber" runat="server" Caption="A/P #" Bind="Inspection.UseApplication.ApplicationNumber" />
    <w:GridColumn ID="gcInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" />
    <w:GridColumn ID="gcAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
    <w:GridColumn ID="gcScheduled" runat="server" Caption="Scheduled" Bind="Inspection.ScheduledDateTime" />
    <w:GridColumn ID="gcResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" />
  </w:Grid>
</w:SearchGridLayout>
<w:GroupBox ID="gbAddress" runat="server" Text="Map">
  <w:MapDrawer ID="MapDrawer1" runat="server">Map drawer (stand-in)</w:MapDrawer>
  <w:Label ID="lblAddress" runat="server" />
</w:GroupBox>
<w:AssetControl ID="assetControl" runat="server">Assets</w:AssetControl>
