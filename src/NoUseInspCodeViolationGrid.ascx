<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<p class="empty">There are no open code violations: none of these inspections has a code violation without a status.</p>
