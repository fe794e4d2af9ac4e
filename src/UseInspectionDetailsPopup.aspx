<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspectionDetailsPopup" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Inspection Detail Types</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:Grid ID="InspectionDetailTypeGrid" runat="server" KeyColumn="APUSEINSPDTLTYPEKEY" SelectMethod="OnRowSelected">
      <w:GridColumn ID="gridColumn1" runat="server" Caption="Detail type" DataColumn="DESCRIPTION" Bind="InspectionDetailType.Description" />
      <w:GridColumn ID="gridColumn2" runat="server" Caption="Condition" DataColumn="HANDLERDISPLAYNAME" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
      <w:GridColumn ID="gridColumn3" runat="server" Caption="Order" DataColumn="DISPLAYORDER" Bind="InspectionDetailType.DisplayOrder" />
      <w:GridColumn ID="gridColumn4" runat="server" Caption="Page" DataColumn="PAGEPATH" Bind="InspectionDetailType.PagePath" />
      <w:GridColumn ID="gridColumn5" runat="server" Caption="Class" DataColumn="CLASSNAME" Bind="InspectionDetailType.ClassName" />
      <w:GridColumn ID="gridColumn6" runat="server" Caption="#" DataColumn="APUSEINSPDTLTYPEKEY" Bind="InspectionDetailType.InspectionDetailTypeKey" HideAlways="true" />
    </w:Grid>
    <w:NavigationBar ID="PageNavBar" runat="server">
      <w:Button ID="NavBarSelectButton" runat="server" Text="Select" Method="OnGridSelected" />
      <w:Button ID="button1" runat="server" Text="Close" Method="CloseView" />
    </w:NavigationBar>
  </form>
</body>
</html>
