<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PageFormViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Page_Create %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Page_Create %></h2>
<% Html.RenderPartial("PageForm"); %>
</asp:Content>
