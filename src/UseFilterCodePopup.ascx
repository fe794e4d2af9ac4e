<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
  <w:EditBox ID="ebResultCode" runat="server" Caption="Code" Bind="InspectionResult.Code" />
</w:GroupBox>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:Grid ID="gdSearch" runat="server" KeyColumn="InspectionResult.Code">
  <w:GridColumn ID="gcCode" runat="server" Caption="Code" Bind="InspectionResult.Code" />
  <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="InspectionResult.Description" />
</w:Grid>
