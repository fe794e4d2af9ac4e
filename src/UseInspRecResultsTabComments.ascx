<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<w:HTMLComments ID="hcComments" runat="server" Caption="Comments" Bind="Inspection.Comments" />
