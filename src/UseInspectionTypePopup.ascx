<%@ Control Language="C#" Inherits="Welririx.CDR.Use.UseInspectionTypePopup" %>
<w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
  <w:EditBox ID="ebInspType" runat="server" Caption="Code" Bind="InspectionType.Code" />
  <w:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" Checked="true" />
</w:GroupBox>
<w:NavigationBar ID="nbPopup" runat="server">
  <w:Button ID="btnSearch" runat="server" Text="Search" Method="PerformSearch" />
  <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnSearchSelect" />
  <w:Button ID="btnClose" runat="server" Text="Close" Method="OnSearchClose" />
</w:NavigationBar>
<w:SearchGridLayout ID="RG" runat="server">
  <w:Grid ID="gdSearch" runat="server" KeyColumn="InspectionType.InspectionTypeKey">
    <w:GridColumn ID="gridColumn1" runat="server" Caption="#" Bind="InspectionType.InspectionTypeKey" HideAlways="true" />
    <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="InspectionType.Description" />
    <w:GridColumn ID="gridColumn2" runat="server" Caption="Code" Bind="InspectionType.Code" />
    <w:GridColumn ID="gridColumn3" runat="server" Caption="Effective" Bind="InspectionType.EffectiveDate" />
    <w:GridColumn ID="gridColumn4" runat="server" Caption="Expires" Bind="InspectionType.ExpireDate" />
    <w:GridColumn ID="gridColumn5" runat="server" Caption="Process state" Bind="InspectionType.AddOnProcessState.Name" />
    <w:GridColumn ID="gcApplKey" runat="server" Caption="" Bind="InspectionType.ApplicationType.ApplicationTypeKey" HideAlways="true" />
    <w:GridColumn ID="gcApplicationType" runat="server" Caption="Application type" Bind="InspectionType.ApplicationType.ApplicationType" HideAlways="true" />
  </w:Grid>
</w:SearchGridLayout>
