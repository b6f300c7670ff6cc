<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.PageFormViewModel>" %>
<%= Html.ValidationSummary(Strings.Validation_PleaseCorrectErrors) %>
<% using (Html.BeginForm()) { %>
    <%= Html.HiddenFor(m => m.Page.PageId) %>
    <p><%: Strings.Title %><br /><%= Html.TextBoxFor(m => m.Page.Title) %> <%= Html.ValidationMessageFor(m => m.Page.Title) %></p>
    <p><%: Strings.Post_Slug %><br /><%= Html.TextBoxFor(m => m.Page.Slug) %>
       <a href="#" class="extractSlug" data-from="Page_Title" data-to="Page_Slug"><%: Strings.Post_ExtractSlugLinkText %></a></p>
    <p><%: Strings.Post_Description %><br /><%= Html.TextBoxFor(m => m.Page.Description) %></p>
    <p><%= Html.TextAreaFor(m => m.Page.Content, 15, 80, new { }) %> <%= Html.ValidationMessageFor(m => m.Page.Content) %></p>
    <p><%: Strings.Post_Upload %>: <input type="file" id="uploadFile" /> <a href="#" class="upload" data-file="uploadFile" data-to="Page_Content"><%: Strings.Post_UploadLinkText %></a></p>
    <p><%: Strings.Post_Author %><br /><%= Html.DropDownListFor(m => m.Page.AuthorId, Model.Authors) %></p>
    <p><%: Strings.Post_PublishDate %><br /><%= Html.TextBoxFor(m => m.Page.PublishDate) %></p>
    <p><%= Html.CheckBoxFor(m => m.Page.Published) %> <%: Strings.Post_Published %></p>
    <input type="submit" value="<%: Strings.Save %>" /> <%= Html.CancelButton("Manage") %>
<% } %>
