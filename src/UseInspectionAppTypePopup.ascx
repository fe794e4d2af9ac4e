<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionAppTypePopup" %>
<w:GroupBox ID="GroupBox1" runat="server" Text="Search criteria">
  <w:EditBox ID="Editbox1" runat="server" Caption="Code" Bind="InspectionType.Code" />
  <w:EditBox ID="Editbox2" runat="server" Caption="Description" Bind="InspectionType.Description" />
</w:GroupBox>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:SearchGridLayout ID="Searchgridlayout2" runat="server">
  <w:Grid ID="gdSearch" runat="server" KeyColumn="InspectionType.InspectionTypeKey">
    <w:GridColumn ID="gridColumn1" runat="server" Caption="Code" Bind="InspectionType.Code" />
    <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="InspectionType.Description" />
    <w:GridColumn ID="gcApplicationType" runat="server" Caption="Application type" Bind="InspectionType.ApplicationType.ApplicationType" />
  </w:Grid>
</w:SearchGridLayout>
