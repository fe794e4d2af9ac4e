<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Use Inspection</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <p class="nav"><a href="index.html">Index</a></p>
    <w:GroupBox ID="gbInspection" runat="server" Text="Inspection">
      <p>Inspection # <w:Label ID="lblKey" runat="server" Bind="Inspection.InspectionKey" /></p>
      <p>A/P # <w:Label ID="lblApNumber" runat="server" Bind="Inspection.UseApplication.ApplicationNumber" />,
        status <w:Label ID="lblStatus" runat="server" Bind="Inspection.UseApplication.UseApplicationStatus.Code" /></p>
      <p>Type <w:Label ID="lblType" runat="server" Bind="Inspection.InspectionType.Code" />
        <w:Label ID="lblTypeDescription" runat="server" Bind="Inspection.InspectionType.Description" /></p>
      <p>Assigned to <w:Label ID="lblAssignedTo" runat="server" Bind="Inspection.AssignedTo.EmployeeID" />,
        scheduled <w:Label ID="lblScheduled" runat="server" Bind="Inspection.ScheduledDateTime" /></p>
      <p>Result <w:Label ID="lblResult" runat="server" Bind="Inspection.InspectionResult.Code" />
        on <w:Label ID="lblResultDate" runat="server" Bind="Inspection.ResultDateTime" /></p>
      <p>Location <w:Label ID="lblLocation" runat="server" Bind="Inspection.Location" /></p>
      <p>Comments <w:Label ID="lblComments" runat="server" Bind="Inspection.Comments" /></p>
    </w:GroupBox>
    <w:NavigationBar ID="nbViewer" runat="server">
      <w:Button ID="btnClose" runat="server" Text="Close" Method="OnClose" />
    </w:NavigationBar>
  </form>
</body>
</html>
