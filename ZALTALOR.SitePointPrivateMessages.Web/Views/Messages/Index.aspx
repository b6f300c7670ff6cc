<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" Inherits="System.Web.Mvc.ViewPage<MessageSearchViewData>" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>Search</h2>
    <% using (Html.BeginForm("Index", "Messages", FormMethod.Get)) { %>
        <p>Search for: <%: Html.TextBox("SearchTerm", Model.Options.SearchTerm) %>
            <label><%: Html.CheckBox("IncludeUsers", Model.Options.IncludeUsers) %> Include users</label></p>
        <p>Folders: <%: Html.ListBox("SelectedFolders", new MultiSelectList(Model.FolderList, "Name", "Name", Model.Options.SelectedFolders)) %>
            Users: <%: Html.ListBox("SelectedUsers", new MultiSelectList(Model.UsersList, "Id", "Name", Model.Options.SelectedUsers)) %></p>
        <p><input type="submit" value="Search" /></p>
    <% } %>

    <h2>Messages (<%: Model.SelectedMessages.Count() %>)</h2>
    <% using (Html.BeginForm("Export", "Messages")) { %>
        <table>
            <tr><th></th><th>Date</th><th>Title</th><th>From</th><th>To</th><th>Folder</th></tr>
            <% var i = 0; foreach (var message in Model.SelectedMessages) { %>
            <tr>
                <td><%: Html.CheckBox("Msg[" + i + "].Action") %><%: Html.Hidden("Msg[" + i + "].FingerPrint", message.FingerPrint) %></td>
                <td><%: message.DateStamp %></td>
                <td><%: Html.ActionLink(message.Title, "Message", new { id = message.FingerPrint }) %></td>
                <td><%: message.FromUser.Name %></td>
                <td><%: message.ToUserNames %></td>
                <td><%: message.Folder.Name %></td>
            </tr>
            <% i++; } %>
        </table>
        <p>
            <input type="submit" name="Export_All_Imported" value="Export all imported" />
            <input type="submit" name="Export_All_Visible" value="Export all visible" />
            <input type="submit" name="Export_Selected" value="Export selected" />
        </p>
    <% } %>
</asp:Content>
