<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionScheduleSearchParcel" %>
<w:GroupBox ID="gbAPSearchCriteria" runat="server" Text="Application and parcel">
  <w:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="Inspection.UseApplication.ApplicationNumber" PopupMethod="UseApplicationsPopup" />
  <w:EditBox ID="ebApplType" runat="server" Caption="Type" Bind="Inspection.UseApplication.ApplicationType.ApplicationType" />
  <w:EditBox ID="ebParcel" runat="server" Caption="Parcel" Bind="Inspection.UseApplication.Address.AddressKey" />
  <w:EditBox ID="ebParcelArea" runat="server" Caption="Parcel area" Bind="Inspection.UseApplication.Address.City" />
</w:GroupBox>
<w:GroupBox ID="gbInspSearchCriteria" runat="server" Text="Inspection">
  <w:EditBox ID="ebInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" />
  <w:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
  <w:SearchRange ID="srScheduleDate" runat="server" Caption="Scheduled from" Bind="Inspection.ScheduledDateTime" />
  <w:CheckBox ID="cbUnscheduledOnly" runat="server" Text="Unscheduled only" />
  <w:CheckBox ID="cbUnassignedOnly" runat="server" Text="Unassigned only" />
</w:GroupBox>
<w:NavigationBar ID="nbSearchUseAppl" runat="server">
  <w:Button ID="button1" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="button2" runat="server" Text="Schedule" Method="OnScheduleInspection" />
</w:NavigationBar>
<w:SearchGridLayout ID="RG" runat="server">
  <w:Grid ID="gUseInspections" runat="server" KeyColumn="Inspection.InspectionKey" MultiSelect="true">
    <w:GridColumn ID="gcInspKey" runat="server" Caption="Inspection #" Bind="Inspection.InspectionKey" />
    <w:GridColumn ID="gcParcel" runat="server" Caption="Parcel" Bind="Inspection.UseApplication.Address.AddressKey" />
    <w:GridColumn ID="gcApNumber" runat="server" Caption="A/P #" Bind="Inspection.UseApplication.ApplicationNumber" />
    <w:GridColumn ID="gcAppType" runat="server" Caption="Application type" Bind="Inspection.UseApplication.ApplicationType.ApplicationType" />
    <w:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="Inspection.UseApplication.UseApplicationStatus.Code" />
    <w:GridColumn ID="gcInspType" runat="server" Caption="Inspection type" Bind="Inspection.InspectionType.Code" />
    <w:GridColumn ID="gcAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
    <w:GridColumn ID="gcScheduled" runat="server" Caption="Scheduled" Bind="Inspection.ScheduledDateTime" />
  </w:Grid>
</w:SearchGridLayout>
<w:MapDrawer ID="GisSelection" runat="server" Text="Inspections chosen in GIS (keys):" Moniker="Welririx.CDR.Use.Inspection" Method="OnScheduleInspectionFromGIS" />
