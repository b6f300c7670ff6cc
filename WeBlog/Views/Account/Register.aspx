<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.RegisterModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Account_Register %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Account_Register %></h1>
    <p><%: string.Format(Strings.Account_PasswordMinLength, Html.GetSettings().MinPasswordLength) %></p>
    <% using (Html.BeginForm()) { %>
        <%: Html.ValidationSummary(true) %>
        <p><%: Strings.FirstName %><br /><%: Html.TextBoxFor(m => m.FirstName) %> <%: Html.ValidationMessageFor(m => m.FirstName) %></p>
        <p><%: Strings.LastName %><br /><%: Html.TextBoxFor(m => m.LastName) %> <%: Html.ValidationMessageFor(m => m.LastName) %></p>
        <p><%: Strings.Email %><br /><%: Html.TextBoxFor(m => m.Email) %> <%: Html.ValidationMessageFor(m => m.Email) %></p>
        <p><%: Strings.Password %><br /><%: Html.PasswordFor(m => m.Password) %> <%: Html.ValidationMessageFor(m => m.Password) %></p>
        <p><%: Strings.Account_ConfirmPassword %><br /><%: Html.PasswordFor(m => m.ConfirmPassword) %> <%: Html.ValidationMessageFor(m => m.ConfirmPassword) %></p>
        <p><input type="submit" value="<%: Strings.Account_Register %>" /></p>
    <% } %>
</asp:Content>
