<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.GridModel<WeBlog.Models.Post>>" %>
<% foreach (var post in Model.Data) { %>
    <div class="post">
        <h2><a href="<%: Url.RouteUrl("ViewPost", new { slug = post.Slug }) %>"><%: post.Title %></a></h2>
        <p class="postInfo">
            <%: post.PublishDate.HasValue ? post.PublishDate.Value.ToString(Html.GetSettings().DateFormat) : "" %>
            <%: Strings.Post_Author %>: <%: Html.ActionLink(post.Author.FullName, "Details", "Account", new { id = post.AuthorId }, null) %>
        </p>
        <div class="postContent"><%= post.Content %></div>
    </div>
<% } %>
<% Html.RenderPartial("GridPager", Model.PagingInfo); %>
