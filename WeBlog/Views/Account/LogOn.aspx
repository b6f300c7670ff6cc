<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.LogOnModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Account_SignIn %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: string.Format(Strings.Account_LoginSiteNameFormatString, Html.GetSettings().SiteName) %></h1>
    <% using (Html.BeginForm()) { %>
        <%: Html.ValidationSummary(true) %>
        <p><%: Strings.Email %><br /><%: Html.TextBoxFor(m => m.Email) %> <%: Html.ValidationMessageFor(m => m.Email) %></p>
        <p><%: Strings.Password %><br /><%: Html.PasswordFor(m => m.Password) %> <%: Html.ValidationMessageFor(m => m.Password) %></p>
        <p><%: Html.CheckBoxFor(m => m.RememberMe) %> <%: Strings.Account_RememberMe %></p>
        <p><input type="submit" value="<%: Strings.Account_SignIn %>" /></p>
    <% } %>
    <p>
        <% if (Html.GetSettings().AllowOpenRegistration) { %><%: Html.ActionLink(Strings.Account_Register, "Register") %> | <% } %>
        <%: Html.ActionLink(Strings.Account_ForgotUsername, "ForgotUsername") %> |
        <%: Html.ActionLink(Strings.Account_ForgotPassword, "ForgotPassword") %>
    </p>
</asp:Content>
