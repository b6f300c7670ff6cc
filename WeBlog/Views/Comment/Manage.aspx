<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.ManageCommentsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Comments %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Comments %></h2>
<% using (Html.BeginForm("Manage", "Comment", FormMethod.Get)) { %>
    <%= Html.DropDownListFor(m => m.SelectedStatus, Model.Statuses) %>
    <%= Html.TextBoxFor(m => m.Query) %>
    <input type="submit" value="<%: Strings.Search %>" />
<% } %>
<table class="grid">
<tr><th></th><th><%: Strings.Post_Author %></th><th><%: Strings.Email %></th><th><%: Strings.Message %></th><th><%: Strings.Posts %></th><th></th><th></th></tr>
<% foreach (var comment in Model.Data) { %>
<tr>
    <td><input type="checkbox" class="commentKey" value="<%= comment.PostCommentId %>" /></td>
    <td><%: comment.Author %></td>
    <td><%: comment.Email %></td>
    <td><%: comment.Content %></td>
    <td><%= comment.Post == null ? "" : Html.RouteLink(comment.Post.Title, "ViewPost", new { slug = comment.Post.Slug }).ToString() %></td>
    <td><%: comment.DateTime %> <%: comment.CommentStatus %></td>
    <td><a href="#" class="jsonPost" data-url="<%= Url.Action("Approve", new { commentId = comment.PostCommentId }) %>"><%: Strings.Approve %></a>
        | <a href="#" class="jsonPost" data-url="<%= Url.Action("Delete", new { commentId = comment.PostCommentId }) %>"
             data-confirm="<%: Strings.Comment_ConfirmDeleteString %>"><%: Strings.Delete %></a></td>
</tr>
<% } %>
</table>
<p><select id="newStatus"><% foreach (var status in Model.Statuses) { %><option value="<%= status.Value %>"><%: status.Text %></option><% } %></select>
   <a href="#" class="commentStatus" data-url="<%= Url.Action("UpdateStatus") %>"><%: Strings.Save %></a></p>
<% Html.RenderPartial("GridPager", Model.PagingInfo); %>
</asp:Content>
