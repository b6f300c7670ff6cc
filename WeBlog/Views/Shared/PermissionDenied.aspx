<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server">Permission Denied</asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1>Permission Denied</h1>
    <p><%: Strings.Validation_PermissionDenied %></p>
</asp:Content>
