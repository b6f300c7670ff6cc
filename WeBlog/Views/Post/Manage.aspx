<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.ManagePostsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Posts %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Posts %></h2>
<p><%= Html.ActionLink(Strings.Post_CreateTitle, "Create") %></p>
<% using (Html.BeginForm("Manage", "Post", FormMethod.Get)) { %>
    <%= Html.TextBoxFor(m => m.Query) %>
    <%= Html.DropDownListFor(m => m.AuthorId, Model.Authors, "") %>
    <input type="submit" value="<%: Strings.Search %>" />
<% } %>
<table class="grid">
<tr><th><%: Strings.Title %></th><th><%: Strings.Post_Author %></th><th><%: Strings.Post_PublishDate %></th><th><%: Strings.Post_Published %></th><th></th></tr>
<% foreach (var post in Model.Data) { %>
<tr>
    <td><%= Html.ActionLink(post.Title, "Details", new { slug = post.Slug }) %></td>
    <td><%: post.Author == null ? "" : post.Author.FullName %></td>
    <td><%: post.PublishDate %></td>
    <td><%: post.Published %></td>
    <td><%= Html.ActionLink(Strings.Edit, "Edit", new { id = post.PostId }) %>
    <% if (Page.User.CanDeletePost()) { %>
        | <a href="#" class="jsonPost" data-url="<%= Url.Action("Delete", new { id = post.PostId }) %>"
             data-confirm="<%: string.Format(Strings.Post_ConfirmDeleteFormatString, post.Title) %>"><%: Strings.Delete %></a>
    <% } %></td>
</tr>
<% } %>
</table>
<% Html.RenderPartial("GridPager", Model.PagingInfo); %>
</asp:Content>
