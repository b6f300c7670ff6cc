<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.MyAccountFormViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Account_MyAccount %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Account_MyAccount %></h1>
    <% using (Html.BeginForm()) { %>
        <%: Html.ValidationSummary(true) %>
        <p><%: Strings.FirstName %><br /><%: Html.TextBoxFor(m => m.FirstName) %> <%: Html.ValidationMessageFor(m => m.FirstName) %></p>
        <p><%: Strings.LastName %><br /><%: Html.TextBoxFor(m => m.LastName) %> <%: Html.ValidationMessageFor(m => m.LastName) %></p>
        <p><%: Strings.Email %><br /><%: Html.TextBoxFor(m => m.Email) %> <%: Html.ValidationMessageFor(m => m.Email) %></p>
        <h2><%: Html.ActionLink(Strings.Account_ChangePassword, "ChangePassword") %></h2>
        <p><%: Strings.Password %><br /><%: Html.PasswordFor(m => m.OldPassword) %> <%: Html.ValidationMessageFor(m => m.OldPassword) %></p>
        <p><%: Strings.Account_NewPassword %><br /><%: Html.PasswordFor(m => m.NewPassword) %> <%: Html.ValidationMessageFor(m => m.NewPassword) %></p>
        <p><%: Strings.Account_ConfirmNewPassword %><br /><%: Html.PasswordFor(m => m.ConfirmNewPassword) %></p>
        <p><input type="submit" value="<%: Strings.Save %>" /> <%: Html.CancelButton("Index", "Post") %></p>
    <% } %>
</asp:Content>
