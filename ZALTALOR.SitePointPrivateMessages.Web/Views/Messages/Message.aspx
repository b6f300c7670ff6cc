<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MessageDetailsViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2><%: Model.Message.Title %></h2>
    <p>Date: <%: Model.Message.DateStamp %><br />
        From: <%: Model.Message.FromUser %><br />
        To: <%: string.Join(", ", Model.Message.ToUsers) %></p>
    <div><%= Model.Message.HtmlBody() %></div>
    <p><%: Html.ActionLink("Back to the messages", "Index") %></p>
</asp:Content>
