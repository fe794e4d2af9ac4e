<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:UserControlContainer ID="uccCodeViolations" runat="server" Moniker="Welririx.CDR.Use.UseInspCodeViolationGridApplet" KeyBind="Inspection.InspectionKey" />
