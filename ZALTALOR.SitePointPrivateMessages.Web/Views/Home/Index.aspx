<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Import</h2>
    <% using (Html.BeginForm("ImportMessages", "Messages", FormMethod.Post, new { enctype = "multipart/form-data" })) { %>
        <p>Exported private messages (XML): <input type="file" name="messageFile" /> <input type="submit" value="Import" /></p>
    <% } %>
</asp:Content>
