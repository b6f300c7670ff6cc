<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.WidgetBarModel>" %>
<div class="widgetBar" id="column<%: Model.Column %>">
<% foreach (var id in Model.WidgetIds) { Html.RenderAction("View", "Widget", new { id }); } %>
<% if (Page.User.IsAdmin()) { var widgets = new WeBlog.Repositories.WidgetRepository(); %>
<div class="widgetAdminBar">
<% foreach (var id in Model.WidgetIds) { %>
    <div class="widgetAdmin" data-id="<%: id %>" data-column="<%: Model.Column %>"><%: widgets.FindById(id).Title %>:
        <%: Html.ActionLink(Strings.Edit, "Edit", "Widget", new { id }, null) %>
        <a href="#" class="jsonPost" data-url="<%: Url.Action("Delete", "Widget", new { id }) %>"><%: Strings.Delete %></a>
        <a href="#" class="widgetMove" data-step="-1">&uarr;</a> <a href="#" class="widgetMove" data-step="1">&darr;</a></div>
<% } %>
<% using (Html.BeginForm("Add", "Widget")) { %><%= Html.DropDownList("slug", Model.RegisteredWidgets) %><%= Html.Hidden("column", Model.Column) %> <input type="submit" value="<%: Strings.Add %>" /><% } %>
</div>
<% } %>
</div>
