<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.ManageTagsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Tags %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Tags %></h2>
<p><input type="text" id="newTag" /> <a href="#" class="jsonPost" data-url="<%= Url.Action("Create") %>" data-field="name=newTag"><%: Strings.Tag_Create %></a></p>
<% using (Html.BeginForm("Delete", "Tag")) { %>
<table class="grid">
<tr><th></th><th><%: Strings.Name %></th><th><%: Strings.Posts %></th><th></th></tr>
<% foreach (var tag in Model.Data) { %>
<tr>
    <td><input type="checkbox" name="tagIds" value="<%= tag.TagId %>" /></td>
    <td><%= Html.RouteLink(tag.Name, "ViewTag", new { name = tag.Name }) %></td>
    <td><%= tag.Posts == null ? 0 : tag.Posts.Count %></td>
    <td><input type="text" id="tagName<%= tag.TagId %>" value="<%: tag.Name %>" />
        <a href="#" class="jsonPost" data-url="<%= Url.Action("Edit", new { id = tag.TagId }) %>" data-field="name=tagName<%= tag.TagId %>"><%: Strings.Save %></a></td>
</tr>
<% } %>
</table>
<input type="submit" value="<%: Strings.Delete %>" />
<% } %>
<% Html.RenderPartial("GridPager", Model.PagingInfo); %>
</asp:Content>
