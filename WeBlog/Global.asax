<%@ Application Inherits="WeBlog.MvcApplication" Language="C#" %>
