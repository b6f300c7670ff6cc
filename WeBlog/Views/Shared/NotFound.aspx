<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server">Not Found</asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <% Response.StatusCode = 404; Response.TrySkipIisCustomErrors = true; %>
    <h1>Not Found</h1>
    <p>The page you asked for does not exist.</p>
</asp:Content>
