<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.PostListViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Home %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <% Html.RenderPartial("PostList", Model); %>
</asp:Content>
