<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.WidgetBarModel>" %>
<div class="widgetBar" id="column<%: Model.Column %>">
<% foreach (var id in Model.WidgetIds) { Html.RenderAction("View", "Widget", new { id }); } %>
<%-- blog admin: admin controls of the sidebar go here --%>
</div>
