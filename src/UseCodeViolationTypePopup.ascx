<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebCode" runat="server" Caption="Violation" Bind="CodeViolationType.Code" />
<w:EditBox ID="ebDescription" runat="server" Caption="Description" Bind="CodeViolationType.Description" />
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:Grid ID="gdSearch" runat="server" KeyColumn="CodeViolationType.Code">
  <w:GridColumn ID="gcCode" runat="server" Caption="Violation" Bind="CodeViolationType.Code" />
  <w:GridColumn ID="gcGroup" runat="server" Caption="Group" Bind="CodeViolationType.GroupName" />
  <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="CodeViolationType.Description" />
</w:Grid>
