<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" AutoEventWireup="true" CodeBehind="Index.aspx.cs" Inherits="Website.Views.Home.Index" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2><%= Html.Encode(ViewData["text"]) %></h2>
    <% ((Action)ViewData["searchCriteria"])(); %>
</asp:Content>
