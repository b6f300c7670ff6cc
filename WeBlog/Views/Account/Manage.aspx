<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.ManageAccountsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Accounts %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Accounts %></h1>
    <p><%: Html.ActionLink(Strings.Account_Create, "Create") %></p>
    <table class="grid">
        <tr><th><%: Strings.Name %></th><th><%: Strings.Email %></th><th><%: Strings.Account_Role %></th><th></th></tr>
    <% foreach (var user in Model.Data) { %>
        <tr>
            <td><%: Html.ActionLink(user.FullName, "Details", new { id = user.UserId }) %></td>
            <td><%: user.Email %><% if (!user.Activated) { %> (<%: Strings.Account_Pending %>)<% } %></td>
            <td><%: string.Join(", ", user.GetRoles()) %></td>
            <td>
                <%: Html.ActionLink(Strings.Edit, "Edit", new { id = user.UserId }) %>
                <% if (Page.User.CanDeleteUser(user)) { %>| <a href="#" class="jsonPost" data-url="<%: Url.Action("Delete", new { id = user.UserId }) %>" data-confirm="<%: string.Format(Strings.Account_ConfirmDeleteFormatString, user.FullName) %>"><%: Strings.Delete %></a><% } %>
            </td>
        </tr>
    <% } %>
    </table>
    <% Html.RenderPartial("GridPager", Model.PagingInfo); %>
</asp:Content>
