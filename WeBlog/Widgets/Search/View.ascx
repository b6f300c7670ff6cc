<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<form method="get" action="<%: Url.Action("Search", "Home") %>">
    <input type="text" name="query" /> <input type="submit" value="<%: WeBlog.Resources.Strings.Search %>" />
</form>
