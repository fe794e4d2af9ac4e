<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Record Results for a Group</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <h1>Record one result for these inspections</h1>
    <w:Grid ID="gInspections" runat="server" Bind="Inspections" DeleteAccessID="-1">
      <w:GridColumn ID="gcKey" runat="server" Caption="Inspection #" Bind="InspectionKey" />
      <w:GridColumn ID="gcApNumber" runat="server" Caption="A/P #" Bind="UseApplication.ApplicationNumber" />
      <w:GridColumn ID="gcType" runat="server" Caption="Type" Bind="InspectionType.Code" />
      <w:GridColumn ID="gcStatus" runat="server" Caption="Status" Bind="UseApplication.UseApplicationStatus.Code" />
      <w:GridColumn ID="gcResult" runat="server" Caption="Result" Bind="InspectionResult.Code" />
    </w:Grid>
    <w:GroupBox ID="gbResult" runat="server" Text="Result">
      <w:EditBox ID="ebInspResult" runat="server" Caption="Result" Required="true" Bind="Inspection.InspectionResult.Code" PopupMethod="OnResultCodePopup" />
      <w:EditBox ID="ebInspBy" runat="server" Caption="Inspected by" Bind="Inspection.InspectedBy.EmployeeID" />
      <w:EditBox ID="ebResultDateTime" runat="server" Caption="Result date" DataType="DateTime" Bind="Inspection.ResultDateTime" />
      <w:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same trip inspection #" DataType="Int32" Bind="Inspection.SameTripInspectionNumber" PopupMethod="OnUseInspectionPopup" />
      <w:CheckBox ID="cbPartial" runat="server" Text="Partial inspection" Bind="Inspection.IsPartial" /><br />
      <w:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
    </w:GroupBox>
    <w:UserControlContainer ID="uccSwap" runat="server" />
    <w:NavigationBar ID="nbInspectionResults" runat="server">
      <w:Button ID="nbSave" runat="server" Text="Save" Method="OnInspectionSave" />
      <w:Button ID="nbCancel" runat="server" Text="Cancel" Method="OnCancelClick" />
    </w:NavigationBar>
  </form>
</body>
</html>
