<%@ Application Codebehind="Global.asax.cs" Inherits="ZALTALOR.SitePointPrivateMessages.Web.SitePointPrivateMessagesWebApp" Language="C#" %>
