/*
 * Builds a cancel control for MVC views as one HTML string: an input button plus an action link
 * that has a fresh random id. The button's onclick finds that link by id with the jQuery-style $
 * selector and navigates to its href, so routing alone decides where cancel goes. The shorter
 * overloads pass null for the controller or the route values.
 */
using System;
using System.IO;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using System.Web.UI;
using WeBlog.Resources;

public static class ButtonExtensions
{
    public static MvcHtmlString CancelButton(this HtmlHelper html, string actionName, string controllerName, RouteValueDictionary routeValues)
    {
        var htmlTextWriter = new HtmlTextWriter(new StringWriter());
        // A new GUID per call keeps the id unique when one page renders several cancel buttons.
        var anchorId = Guid.NewGuid().ToString();
        htmlTextWriter.AddAttribute(HtmlTextWriterAttribute.Onclick, string.Format("document.location.href=$('#{0}').attr('href')", anchorId), false);
        htmlTextWriter.AddAttribute(HtmlTextWriterAttribute.Value, Strings.Cancel);
        htmlTextWriter.AddAttribute(HtmlTextWriterAttribute.Type, "button");
        htmlTextWriter.RenderBeginTag(HtmlTextWriterTag.Input);
        htmlTextWriter.RenderEndTag();
        // A null, empty or blank controller falls back to the controller of the current request,
        // e.g. CancelButton("Index") rendered under Post links to Post/Index.
        controllerName = string.IsNullOrWhiteSpace(controllerName) ? html.ViewContext.RouteData.Values["controller"].ToString() : controllerName;
        // The link text is a single space, so the anchor shows no text and only carries the href
        // the button reads.
        var anchor = html.ActionLink(" ", actionName, controllerName, routeValues, new RouteValueDictionary(new { id = anchorId }));
        htmlTextWriter.Write(anchor.ToHtmlString());
        return MvcHtmlString.Create(htmlTextWriter.InnerWriter.ToString());
    }

    public static MvcHtmlString CancelButton(this HtmlHelper html, string actionName, RouteValueDictionary routeValues)
    {
        return html.CancelButton(actionName, null, routeValues);
    }

    public static MvcHtmlString CancelButton(this HtmlHelper html, string actionName, string controllerName)
    {
        return html.CancelButton(actionName, controllerName, null);
    }

    public static MvcHtmlString CancelButton(this HtmlHelper html, string actionName)
    {
        return html.CancelButton(actionName, null, null);
    }
}
