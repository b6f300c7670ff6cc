<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<System.Collections.Generic.IEnumerable<WeBlog.Models.Post>>" %>
<ul>
<% foreach (var post in Model) { %>
    <li><a href="<%: Url.RouteUrl("ViewPost", new { slug = post.Slug }) %>"><%: post.Title %></a></li>
<% } %>
</ul>
