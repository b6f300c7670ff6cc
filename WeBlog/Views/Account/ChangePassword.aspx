<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.ChangePasswordViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Account_ChangePassword %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Account_ChangePassword %></h1>
    <% using (Html.BeginForm()) { %>
        <p><%: Strings.Password %><br /><%: Html.PasswordFor(m => m.Password) %> <%: Html.ValidationMessageFor(m => m.Password) %></p>
        <p><%: Strings.Account_NewPassword %><br /><%: Html.PasswordFor(m => m.NewPassword) %> <%: Html.ValidationMessageFor(m => m.NewPassword) %></p>
        <p><%: Strings.Account_ConfirmNewPassword %><br /><%: Html.PasswordFor(m => m.ConfirmNewPassword) %> <%: Html.ValidationMessageFor(m => m.ConfirmNewPassword) %></p>
        <p><input type="submit" value="<%: Strings.Save %>" /> <%: Html.CancelButton("MyAccount") %></p>
    <% } %>
</asp:Content>
