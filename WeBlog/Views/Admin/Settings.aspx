<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<WeBlog.Models.SettingsViewModel>" %>
<asp:Content ContentPlaceHolderID="TitleContent" runat="server"><%: Strings.Settings %></asp:Content>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
<h2><%: Strings.Settings %></h2>
<%= Html.ValidationSummary(Strings.Validation_PleaseCorrectErrors) %>
<% using (Html.BeginForm()) { %>
<fieldset><legend><%: Strings.Settings_General %></legend>
    <p><%: Strings.Settings_SiteName %><br /><%= Html.TextBoxFor(m => m.Settings.SiteName) %></p>
    <p><%: Strings.Settings_SiteDescription %><br /><%= Html.TextBoxFor(m => m.Settings.SiteDescription) %></p>
    <p><%: Strings.Settings_SiteUrl %><br /><%= Html.TextBoxFor(m => m.Settings.SiteUrl) %></p>
    <p><%: Strings.Settings_SiteMetaKeywords %><br /><%= Html.TextBoxFor(m => m.Settings.SiteMetaKeywords) %></p>
    <p><%: Strings.Settings_SiteMetaDescription %><br /><%= Html.TextBoxFor(m => m.Settings.SiteMetaDescription) %></p>
    <p><%: Strings.Settings_DateFormat %><br /><%= Html.TextBoxFor(m => m.Settings.DateFormat) %></p>
    <p><%: Strings.Settings_Theme %><br /><%= Html.DropDownListFor(m => m.Settings.Theme, Model.Themes) %>
       <a href="#" id="previewTheme"><%: Strings.Settings_PreviewTheme %></a></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.AllowOpenRegistration) %> <%: Strings.Settings_AllowOpenRegistration %></p>
    <p>Minimum password length<br /><%= Html.TextBoxFor(m => m.Settings.MinPasswordLength) %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.SocialNetworkingSupport) %> <%: Strings.Settings_SocialNetworkingSupport %></p>
    <p><%: Strings.Settings_TrackingScript %> (<%: Strings.Settings_TrackingScriptDescription %>)<br /><%= Html.TextAreaFor(m => m.Settings.TrackingScript) %></p>
</fieldset>
<fieldset><legend><%: Strings.Settings_Posts %></legend>
    <p><%: Strings.Settings_PostsPerPage %><br /><%= Html.TextBoxFor(m => m.Settings.PostsPerPage) %></p>
    <p><%: Strings.Settings_FeedFormat %><br /><%= Html.DropDownListFor(m => m.Settings.FeedFormat, Model.FeedFormats) %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.AreCommentsEnabled) %> <%: Strings.Settings_AreCommentsEnabled %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.AllowAnonymousComments) %> <%: Strings.Settings_AllowAnonymousComments %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.ModerateComments) %> <%: Strings.Settings_ModerateComments %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.AllowAnonymousRatings) %> <%: Strings.Settings_AllowAnonymousRatings %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.TrackPostVisits) %> <%: Strings.Settings_TrackPostVisits %></p>
</fieldset>
<fieldset><legend><%: Strings.Settings_Email %></legend>
    <p><%: Strings.Settings_AdminEmailAddress %><br /><%= Html.TextBoxFor(m => m.Settings.NoReplyEmailAddress) %></p>
    <p><%: Strings.Settings_CommentEmailSubjectPrefix %><br /><%= Html.TextBoxFor(m => m.Settings.CommentEmailSubjectPrefix) %></p>
    <p><%= Html.CheckBoxFor(m => m.Settings.SendCommentEmail) %> <%: Strings.Settings_SendCommentEmail %></p>
</fieldset>
<input type="submit" value="<%: Strings.Save %>" />
<% } %>
</asp:Content>
