<%@ Page Language="C#" Inherits="Welririx.CDR.Use.UseInspectionSchedule" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Schedule Use Inspections</title><link rel="stylesheet" href="site.css" /></head>
<body>
  <form id="form1" runat="server">
    <w:GroupBox ID="Groupbox1" runat="server" Text="Schedule (tick each field to apply)">
      <w:CheckBox ID="cbCallDate" runat="server" For="ebCallDateTime" />
      <w:EditBox ID="ebCallDateTime" runat="server" Caption="Call date" DataType="DateTime" Bind="Inspection.CallDateTime" /><br />
      <w:CheckBox ID="cbScheduleDate" runat="server" For="ebScheduledDateTime" />
      <w:EditBox ID="ebScheduledDateTime" runat="server" Caption="Scheduled" DataType="DateTime" Bind="Inspection.ScheduledDateTime" /><br />
      <w:CheckBox ID="cbTimePref" runat="server" For="ebTimePreference" />
      <w:EditBox ID="ebTimePreference" runat="server" Caption="Time preference" Bind="Inspection.TimePreference" />
    </w:GroupBox>
    <w:GroupBox ID="Groupbox2" runat="server" Text="Assignment">
      <w:CheckBox ID="cbAssignedTo" runat="server" For="ebAssignedTo" />
      <w:EditBox ID="ebAssignedTo" runat="server" Caption="Assigned to" Bind="Inspection.AssignedTo.EmployeeID" />
    </w:GroupBox>
    <w:GroupBox ID="Groupbox5" runat="server" Text="Comments">
      <w:CheckBox ID="cbComments" runat="server" For="hcComments" />
      <w:HTMLComments ID="hcComments" runat="server" Bind="Inspection.Comments" />
    </w:GroupBox>
    <w:NavigationBar ID="nbUseInspSchedule" runat="server">
      <w:Button ID="btnOk" runat="server" Text="OK" Method="OnScheduleOkay" />
      <w:Button ID="btnCancel" runat="server" Text="Cancel" Method="OnScheduleCancel" />
    </w:NavigationBar>
  </form>
</body>
</html>
