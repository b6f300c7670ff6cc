<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage" %>
<%@ Import Namespace="Website.Models" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2><%= Html.Encode(ViewData["text"]) %></h2>
    <% ((Action)ViewData["searchCriteria"])(); %>
    <table>
        <tr><th>First name</th><th>Last name</th><th>Phone</th><th>Email</th></tr>
        <% foreach (Contact contact in (List<Contact>)ViewData["contactList"]) { %>
        <tr>
            <td><%= Html.Encode(contact.FirstName) %></td>
            <td><%= Html.Encode(contact.LastName) %></td>
            <td><%= Html.Encode(contact.Phone) %></td>
            <td><%= Html.Encode(contact.Email) %></td>
        </tr>
        <% } %>
    </table>
</asp:Content>
