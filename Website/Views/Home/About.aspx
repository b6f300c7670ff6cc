<%@ Page Language="C#" MasterPageFile="~/Views/Shared/Site.Master" AutoEventWireup="true" CodeBehind="About.aspx.cs" Inherits="Website.Views.Home.About" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>About</h2>
    <p>The contact manager finds contacts whose first name, last name, email or phone holds the search text.</p>
</asp:Content>
