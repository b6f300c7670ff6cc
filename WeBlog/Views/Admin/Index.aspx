<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Admin_SiteAdministration %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Admin_SiteAdministration %></h2>
<h3><%: Strings.Admin_ContentManagement %></h3>
<ul>
    <li><%= Html.ActionLink(Strings.Posts, "Manage", "Post") %> | <%= Html.ActionLink(Strings.Post_CreateTitle, "Create", "Post") %></li>
    <li><%= Html.ActionLink(Strings.Tags, "Manage", "Tag") %></li>
<% if (Page.User.IsAdmin()) { %>
    <li><%= Html.ActionLink(Strings.Pages, "Manage", "Page") %> | <%= Html.ActionLink(Strings.Page_Create, "Create", "Page") %></li>
    <li><%= Html.ActionLink(Strings.Comments, "Manage", "Comment") %></li>
<% } %>
</ul>
<% if (Page.User.IsAdmin()) { %>
<h3><%: Strings.Admin_SiteManagement %></h3>
<ul>
    <li><%= Html.ActionLink(Strings.Settings, "Settings", "Admin") %></li>
    <li><%= Html.ActionLink(Strings.Accounts, "Manage", "Account") %></li>
</ul>
<% } %>
</asp:Content>
