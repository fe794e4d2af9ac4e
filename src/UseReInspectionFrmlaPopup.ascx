<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebName" runat="server" Caption="Formula" Bind="FormulaHandler.HandlerDisplayName" />
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:Grid ID="gdSearch" runat="server" KeyColumn="FormulaHandler.HandlerKey">
  <w:GridColumn ID="gcName" runat="server" Caption="Formula" Bind="FormulaHandler.HandlerDisplayName" />
  <w:GridColumn ID="gcClass" runat="server" Caption="Class" Bind="FormulaHandler.ClassName" />
</w:Grid>
