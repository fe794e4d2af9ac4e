<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:EditBox ID="ebInspectionResult" runat="server" Caption="Result" Bind="Inspection.InspectionResult.Code" PopupMethod="OnResultCodePopup" />
<w:EditBox ID="ebInspBy" runat="server" Caption="Inspected by" Bind="Inspection.InspectedBy.EmployeeID" />
<w:EditBox ID="ebResultDateTime" runat="server" Caption="Result date" DataType="DateTime" Bind="Inspection.ResultDateTime" /><br />
<w:EditBox ID="ebSameTripInspNo" runat="server" Caption="Same trip inspection #" DataType="Int32" Bind="Inspection.SameTripInspectionNumber" PopupMethod="OnUseInspectionPopup" />
<w:EditBox ID="ebInspHrs" runat="server" Caption="Hours" Bind="Inspection.Hours" />
<w:CheckBox ID="cbPartial" runat="server" Text="Partial inspection" Bind="Inspection.IsPartial" />
