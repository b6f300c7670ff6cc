<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PageFormViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Model.Page.Title %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Model.Page.Title %></h1>
    <div class="pageContent"><%= Model.Page.Content %></div>
</asp:Content>
