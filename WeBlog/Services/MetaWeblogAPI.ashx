<%@ WebHandler Language="C#" Class="WeBlog.Services.MetaWeblog.MetaWeblog" %>
