<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<WeBlog.Models.UserFormViewModelBase>" %>
<% using (Html.BeginForm()) { %>
    <%: Html.ValidationSummary(true) %>
    <%: Html.HiddenFor(m => m.Id) %>
    <p><%: Strings.FirstName %><br /><%: Html.TextBoxFor(m => m.FirstName) %> <%: Html.ValidationMessageFor(m => m.FirstName) %></p>
    <p><%: Strings.LastName %><br /><%: Html.TextBoxFor(m => m.LastName) %> <%: Html.ValidationMessageFor(m => m.LastName) %></p>
    <p><%: Strings.Email %><br /><%: Html.TextBoxFor(m => m.Email) %> <%: Html.ValidationMessageFor(m => m.Email) %></p>
    <p><%: Strings.Account_Role %><br /><%: Html.DropDownListFor(m => m.RoleFlag, new SelectList(Model.AvailableRoles, "RoleValue", "Name", Model.RoleFlag)) %></p>
    <% if (Model.Id != 0) { %>
    <p><%: Strings.Account_NewPassword %><br /><%: Html.PasswordFor(m => m.NewPassword) %> <%: Html.ValidationMessageFor(m => m.NewPassword) %></p>
    <p><%: Strings.Account_ConfirmNewPassword %><br /><%: Html.PasswordFor(m => m.ConfirmNewPassword) %></p>
    <% } %>
    <p><input type="submit" value="<%: Strings.Save %>" /> <%: Html.CancelButton("Manage") %></p>
<% } %>
