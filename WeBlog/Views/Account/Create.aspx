<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.CreateUserFormViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Accounts %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Account_Create %></h1>
    <% Html.RenderPartial("UserForm", Model); %>
</asp:Content>
