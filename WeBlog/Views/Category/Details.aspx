<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.CategoryDetailsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Model.Category.Name %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Category %>: <%: Model.Category.Name %></h1>
    <p><%: Model.Category.Description %></p>
    <% Html.RenderPartial("PostList", Model); %>
</asp:Content>
