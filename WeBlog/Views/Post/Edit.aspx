<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PostFormViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Post_EditTitle %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Post_EditTitle %></h2>
<% Html.RenderPartial("PostForm"); %>
</asp:Content>
