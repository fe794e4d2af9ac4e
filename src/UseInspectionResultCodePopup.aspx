<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Result Code Popup</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:GroupBox ID="gbSearchCriteria" runat="server" Text="Search criteria">
      <w:EditBox ID="ebResultCode" runat="server" Caption="Code" Bind="InspectionResult.Code" />
      <w:EditBox ID="ebCodeDesc" runat="server" Caption="Description" Bind="InspectionResult.Description" />
      <w:CheckBox ID="ckEffectiveOnly" runat="server" Text="Effective only" Checked="true" />
      <w:Button ID="btnSearch" runat="server" Text="Search" Method="OnInspectionResultSearch" />
      <w:Button ID="btnClear" runat="server" Text="Clear" Method="OnClearSearchCriteria" />
    </w:GroupBox>
    <w:Grid ID="gInspResult" runat="server" Bind="InspectionResults" Editable="true">
      <w:GridColumn ID="gcCode" runat="server" Caption="Code" Bind="Code" />
      <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="Description" />
      <w:GridColumn ID="gcAction" runat="server" Caption="Action" Bind="ResultAction" />
      <w:GridColumn ID="gcPartial" runat="server" Caption="Check partial" Bind="CheckForPartial" />
      <w:GridColumn ID="gcAutoStatus" runat="server" Caption="Compliance status" Bind="AutoComplianceCodeViolationStatus.Code" />
      <w:GridColumn ID="gcEffective" runat="server" Caption="Effective" Bind="EffectiveDate" />
      <w:GridColumn ID="gcExpire" runat="server" Caption="Expires" Bind="ExpireDate" />
      <w:GridColumn ID="gcConditionName" runat="server" Caption="Condition formula" Bind="AddReInspectionFormula.HandlerDisplayName" />
      <w:GridColumn ID="gcConditionKey" runat="server" Bind="AddReInspectionFormula.HandlerKey" HideAlways="true" />
      <w:GridColumn ID="gcScheduleKey" runat="server" Bind="InspScheduleDateFormula.HandlerKey" HideAlways="true" />
      <w:GridColumn ID="gcScheduleName" runat="server" Caption="Schedule formula" Bind="InspScheduleDateFormula.HandlerDisplayName" />
    </w:Grid>
    <w:NavigationBar ID="nbResultCodes" runat="server">
      <w:Button ID="btnSelect" runat="server" Text="Select" Method="OnInspectionResultSelect" />
      <w:Button ID="btnOk" runat="server" Text="OK" Method="OnNavSelect" />
      <w:Button ID="btnCondition" runat="server" Text="Condition formula" Method="OnAddConditionFormula" />
      <w:Button ID="btnSchedule" runat="server" Text="Schedule formula" Method="OnAddScheduleFormula" />
      <w:Button ID="btnClose" runat="server" Text="Close" Method="OnInspectionResultClose" />
    </w:NavigationBar>
  </form>
</body>
</html>
