<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.TagViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Model.Tag.Name %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Tag %>: <%: Model.Tag.Name %></h1>
    <% Html.RenderPartial("PostList", Model); %>
</asp:Content>
