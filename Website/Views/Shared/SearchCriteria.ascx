<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<p><%= Html.Encode(ViewData["text"]) %></p>
<% using (Html.BeginForm("Search", "Search")) { %>
    <label for="SearchText">Search text</label> <%= Html.TextBox("SearchText") %>
    <label for="Category">Category</label> <%= Html.TextBox("Category") %>
    <input type="submit" value="Search" />
<% } %>
