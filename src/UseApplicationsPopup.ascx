<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
  <w:EditBox ID="ebApNumber" runat="server" Caption="A/P #" Bind="UseApplication.ApplicationNumber" />
  <w:EditBox ID="ebApType" runat="server" Caption="Type" Bind="UseApplication.ApplicationType.ApplicationType" />
  <w:EditBox ID="ebStatus" runat="server" Caption="Status" Bind="UseApplication.UseApplicationStatus.Code" />
  <w:EditBox ID="ebStreet" runat="server" Caption="Street" Bind="UseApplication.Address.Street" />
</w:GroupBox>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:Grid ID="gdSearch" runat="server" KeyColumn="UseApplication.ApplicationNumber">
  <w:GridColumn ID="gcApNumber" runat="server" Caption="A/P #" Bind="UseApplication.ApplicationNumber" />
  <w:GridColumn ID="gcApType" runat="server" Caption="Type" Bind="UseApplication.ApplicationType.ApplicationType" />
  <w:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="UseApplication.UseApplicationStatus.Code" />
  <w:GridColumn ID="gcStreet" runat="server" Caption="Address" Bind="UseApplication.Address.Street" />
  <w:GridColumn ID="gcCity" runat="server" Caption="City" Bind="UseApplication.Address.City" />
</w:Grid>
