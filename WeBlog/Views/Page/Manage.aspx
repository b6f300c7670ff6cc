<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PageListViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Pages %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Pages %></h2>
<p><%= Html.ActionLink(Strings.Page_Create, "Create") %></p>
<table class="grid">
<tr><th><%: Strings.Title %></th><th><%: Strings.Post_PublishDate %></th><th><%: Strings.Post_Published %></th><th></th></tr>
<% foreach (var page in Model.Data) { %>
<tr>
    <td><%= Html.RouteLink(page.Title, "ViewPage", new { slug = page.Slug }) %></td>
    <td><%: page.PublishDate %></td>
    <td><%: page.Published %></td>
    <td><%= Html.ActionLink(Strings.Edit, "Edit", new { id = page.PageId }) %>
        | <a href="#" class="jsonPost" data-url="<%= Url.Action("Delete", new { id = page.PageId }) %>"
             data-confirm="<%: string.Format(Strings.Page_ConfirmDeleteFormatString, page.Title) %>"><%: Strings.Delete %></a></td>
</tr>
<% } %>
</table>
<% Html.RenderPartial("GridPager", Model.PagingInfo); %>
</asp:Content>
