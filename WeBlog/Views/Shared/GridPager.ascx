<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<MvcContrib.Pagination.IPagination>" %>
<%  Func<int, string> pageUrl = n => {
        var query = HttpUtility.ParseQueryString(Request.QueryString.ToString());
        query["Page"] = n.ToString();
        return Request.Path + "?" + query;
    }; %>
<p class="pager"><%= Model.FirstItem %> - <%= Model.LastItem %> / <%= Model.TotalItems %>
<% if (Model.HasPreviousPage) { %> | <a href="<%: pageUrl(Model.PageNumber - 1) %>">&laquo;</a><% } %>
<% if (Model.HasNextPage) { %> | <a href="<%: pageUrl(Model.PageNumber + 1) %>">&raquo;</a><% } %></p>
