<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<p class="empty">The inspections have no open code violations.</p>
