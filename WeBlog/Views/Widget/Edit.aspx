<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.Widget>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Edit %> <%: Model.Name %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Edit %> <%: Model.Name %></h2>
<% using (Html.BeginForm()) { %>
    <p><%: Strings.Title %><br /><%= Html.TextBoxFor(m => m.Title) %></p>
    <p><%= Html.CheckBoxFor(m => m.ShowTitle) %> Show title</p>
    <input type="submit" value="<%: Strings.Save %>" /> <a href="/"><%: Strings.Home %></a>
<% } %>
</asp:Content>
