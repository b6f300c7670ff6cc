<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<System.Collections.Generic.IEnumerable<WeBlog.Models.Tag>>" %>
<ul>
<% foreach (var tag in Model) { %>
    <li><a href="<%: Url.RouteUrl("ViewTag", new { name = tag.Name }) %>"><%: tag.Name %></a></li>
<% } %>
</ul>
