<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnDetailTypeSelected" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:Grid ID="gdSearch" runat="server" KeyColumn="ApplicationDetailType.ApplicationDetailTypeKey">
  <w:GridColumn ID="gcDescription" runat="server" Caption="Detail type" Bind="ApplicationDetailType.Description" />
</w:Grid>
