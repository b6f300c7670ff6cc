<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.WidgetViewModel>" %>
<div class="widget" id="widget<%: Model.Id %>">
    <% if (Model.Title != null) { %><h3><%: Model.Title %></h3><% } %>
    <% Html.RenderPartial(Model.ViewName, Model.ViewData); %>
</div>
