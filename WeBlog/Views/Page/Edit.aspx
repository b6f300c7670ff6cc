<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PageFormViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Page_Edit %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Page_Edit %></h2>
<% Html.RenderPartial("PageForm"); %>
</asp:Content>
