<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Account_ForgotPassword %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Account_ForgotPassword %></h1>
    <% using (Html.BeginForm()) { %>
        <%: Html.ValidationSummary(true) %>
        <p><%: Strings.Email %><br /><%: Html.TextBox("email") %> <%: Html.ValidationMessage("email") %></p>
        <p><input type="submit" value="<%: Strings.Submit %>" /></p>
    <% } %>
</asp:Content>
