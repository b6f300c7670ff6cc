<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<System.Collections.Generic.IEnumerable<WeBlog.Models.Category>>" %>
<ul>
<% foreach (var category in Model) { %>
    <li><a href="<%: Url.RouteUrl("ViewCategory", new { name = category.Name }) %>"><%: category.Name %></a> (<%: category.Posts.Count %>)</li>
<% } %>
</ul>
