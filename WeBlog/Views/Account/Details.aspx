<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.UserProfileModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Model.User.FullName %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Account_PublicProfile %>: <%: Model.User.FullName %></h1>
    <p><%= Html.GravatarImage(Model.User.Email, Model.User.FullName) %></p>
    <h2><%: Strings.Posts %></h2>
    <ul>
    <% foreach (var post in Model.Posts) { %>
        <li><a href="<%: Url.RouteUrl("ViewPost", new { slug = post.Slug }) %>"><%: post.Title %></a></li>
    <% } %>
    </ul>
</asp:Content>
