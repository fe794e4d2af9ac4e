<%-- View of the stand-in inspector popup (Welririx.Resources.InspectorPopupApplet in stubs/): a search of the employees who are inspectors. --%>
<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
  <w:EditBox ID="ebEmployeeID" runat="server" Caption="Employee" Bind="Employee.EmployeeID" />
  <w:EditBox ID="ebName" runat="server" Caption="Name" Bind="Employee.Name" />
</w:GroupBox>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:Grid ID="gdSearch" runat="server" KeyColumn="Employee.EmployeeID">
  <w:GridColumn ID="gcEmployee" runat="server" Caption="Employee" Bind="Employee.EmployeeID" />
  <w:GridColumn ID="gcName" runat="server" Caption="Name" Bind="Employee.Name" />
</w:Grid>
