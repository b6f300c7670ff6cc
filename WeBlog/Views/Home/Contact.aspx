<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.ContactViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Contact %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Contact %></h1>
    <% using (Html.BeginForm()) { %>
        <%: Html.ValidationSummary(true) %>
        <p><%: Strings.Name %><br /><%: Html.TextBoxFor(m => m.FullName) %> <%: Html.ValidationMessageFor(m => m.FullName) %></p>
        <p><%: Strings.Email %><br /><%: Html.TextBoxFor(m => m.Email) %> <%: Html.ValidationMessageFor(m => m.Email) %></p>
        <p><%: Strings.Subject %><br /><%: Html.TextBoxFor(m => m.Subject) %> <%: Html.ValidationMessageFor(m => m.Subject) %></p>
        <p><%: Strings.Message %><br /><%: Html.TextAreaFor(m => m.Message, 8, 60, null) %> <%: Html.ValidationMessageFor(m => m.Message) %></p>
        <p><input type="submit" value="<%: Strings.Submit %>" /></p>
    <% } %>
</asp:Content>
