<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>No such message</h2>
    <p>There is no message with that id. <%: Html.ActionLink("Back to the messages", "Index") %></p>
</asp:Content>
