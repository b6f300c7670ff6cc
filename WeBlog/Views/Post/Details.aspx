<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PostDetailsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Model.Post.Title %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<% var post = Model.Post; var settings = Html.GetSettings(); %>
    <div class="post">
        <h1><%: post.Title %></h1>
        <p class="postInfo">
            <%: post.PublishDate.HasValue ? post.PublishDate.Value.ToString(settings.DateFormat) : "" %>
            <%: Strings.Post_Author %>: <%: Html.ActionLink(post.Author.FullName, "Details", "Account", new { id = post.AuthorId }, null) %>
        </p>
        <div class="postContent"><%= post.Content %></div>
        <p class="postTags"><%: Strings.Tags %>:
        <% foreach (var tag in post.Tags) { %><a href="<%: Url.RouteUrl("ViewTag", new { name = tag.Name }) %>"><%: tag.Name %></a> <% } %>
        </p>
        <p class="postCategories"><%: Strings.Categories %>:
        <% foreach (var category in post.Categories) { %><a href="<%: Url.RouteUrl("ViewCategory", new { name = category.Name }) %>"><%: category.Name %></a> <% } %>
        </p>
        <p><%= Html.Ratings(post) %> <a href="#" class="jsonPost" data-stay data-url="<%: Url.Action("Flag", "Post", new { id = post.PostId }) %>"><%: Strings.Post_Flag %></a></p>
        <% if (settings.SocialNetworkingSupport) { %><p><%: Html.AddThisLink(post, "addthis_button") %></p><% } %>
    </div>
    <div id="comments">
        <h2><%: Strings.Comments %></h2>
        <% foreach (var comment in Model.ApprovedComments) { %>
        <div class="comment">
            <%= Html.GravatarImage(comment.Email, comment.Author) %>
            <p class="commentInfo">
                <% if (string.IsNullOrWhiteSpace(comment.Website)) { %><%: comment.Author %><% } else { %><a href="<%: comment.Website %>" rel="nofollow"><%: comment.Author %></a><% } %>
                <%: comment.DateTime.ToString(settings.DateFormat) %>
            </p>
            <p><%: comment.Content %></p>
            <p><a href="#" class="jsonPost" data-stay data-url="<%: Url.Action("Flag", "Comment", new { commentId = comment.PostCommentId }) %>"><%: Strings.Comment_Flag %></a></p>
        </div>
        <% } %>
    </div>
    <% if (post.AreCommentsEnabled && settings.AreCommentsEnabled && (settings.AllowAnonymousComments || Request.IsAuthenticated)) { %>
    <% using (Html.BeginForm()) { %>
        <%= Html.Hidden("id", post.PostId) %>
        <%: Html.ValidationSummary(true) %>
        <p><%: Strings.Name %><br /><%: Html.TextBoxFor(m => m.Comment.Author) %> <%: Html.ValidationMessageFor(m => m.Comment.Author) %></p>
        <p><%: Strings.Email %><br /><%: Html.TextBoxFor(m => m.Comment.Email) %> <%: Html.ValidationMessageFor(m => m.Comment.Email) %></p>
        <p><%: Strings.Website %><br /><%: Html.TextBoxFor(m => m.Comment.Website) %> <%: Html.ValidationMessageFor(m => m.Comment.Website) %></p>
        <p><%: Strings.Message %><br /><%: Html.TextAreaFor(m => m.Comment.Content, 6, 60, null) %> <%: Html.ValidationMessageFor(m => m.Comment.Content) %></p>
        <p><input type="submit" value="<%: Strings.Submit %>" /></p>
    <% } %>
    <% } %>
</asp:Content>
