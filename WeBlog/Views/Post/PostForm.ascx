<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.PostFormViewModel>" %>
<%= Html.ValidationSummary(Strings.Validation_PleaseCorrectErrors) %>
<% using (Html.BeginForm()) { %>
    <p><%: Strings.Title %><br /><%= Html.TextBoxFor(m => m.Post.Title) %> <%= Html.ValidationMessageFor(m => m.Post.Title) %></p>
    <p><%: Strings.Post_Slug %><br /><%= Html.TextBoxFor(m => m.Post.Slug) %>
       <a href="#" class="extractSlug" data-from="Post_Title" data-to="Post_Slug"><%: Strings.Post_ExtractSlugLinkText %></a> <%= Html.ValidationMessageFor(m => m.Post.Slug) %></p>
    <p><%: Strings.Post_Description %><br /><%= Html.TextBoxFor(m => m.Post.Description) %></p>
    <p><%= Html.TextAreaFor(m => m.Post.Content, 15, 80, new { }) %> <%= Html.ValidationMessageFor(m => m.Post.Content) %></p>
    <p><%: Strings.Post_Upload %>: <input type="file" id="uploadFile" /> <a href="#" class="upload" data-file="uploadFile" data-to="Post_Content"><%: Strings.Post_UploadLinkText %></a></p>
    <p><%: Strings.Tags %><br /><input type="text" name="tagList" id="tagList" class="tagList" autocomplete="off"
        value="<%: string.Join(", ", (Model.Post.Tags ?? new List<Tag>()).Select(t => t.Name)) %>" /> <span class="tagSuggestions"></span></p>
    <p><%: Strings.Post_Categories %><br />
    <% foreach (var category in Model.Categories) { %>
        <label><input type="checkbox" name="categoryIds" value="<%= category.CategoryId %>"
            <%= Model.Post.Categories != null && Model.Post.Categories.Any(c => c.CategoryId == category.CategoryId) ? "checked=\"checked\"" : "" %> /> <%: category.Name %></label>
    <% } %></p>
    <p><%: Strings.Post_Author %><br /><%= Html.DropDownListFor(m => m.Post.AuthorId, Model.Authors) %></p>
    <p><%: Strings.Post_PublishDate %><br /><%= Html.TextBoxFor(m => m.Post.PublishDate) %></p>
    <p><%= Html.CheckBoxFor(m => m.Post.Published) %> <%: Strings.Post_Published %>
       <%= Html.CheckBoxFor(m => m.Post.Featured) %> <%: Strings.Post_Featured %>
       <%= Html.CheckBoxFor(m => m.Post.AreCommentsEnabled) %> <%: Strings.Comments %></p>
    <input type="submit" value="<%: Strings.Save %>" /> <%= Html.CancelButton("Manage") %>
<% } %>
