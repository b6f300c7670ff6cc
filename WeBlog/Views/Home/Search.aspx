<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.SearchViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Search %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h1><%: Strings.Search_ResultsFor %> "<%: Model.Query %>"</h1>
    <% Html.RenderPartial("PostList", Model); %>
</asp:Content>
