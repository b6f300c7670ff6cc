/*
 * Builds HTML anchor tags as strings. ActionLink turns a typed controller-action expression into
 * route values and passes them to GenerateLink. GenerateLink resolves the URL, optionally encodes
 * the link text, and renders the tag.
 */
namespace MvcContrib.UI.Html
{
	using System;
	using System.Linq.Expressions;
	using System.Web.Mvc;
	using System.Web.Routing;
	using ExpressionHelper = Microsoft.Web.Mvc.Internal.ExpressionHelper;

	public static class LinkExtentions
	{
		public static string ActionLink<TController>(
			this HtmlHelper helper,
			Expression<Action<TController>> action, 
			string linkText, 
			object htmlAttributes, 
			LinkOptions options) where TController : Controller
		{
			RouteValueDictionary rvd = ExpressionHelper.GetRouteValuesFromExpression(action);
			// Route, action and controller names stay null because the expression supplies all
			// route values.
			return helper.GenerateLink(linkText, null, null, null, rvd, new RouteValueDictionary(htmlAttributes), options);
		}

		public static string GenerateLink(
			this HtmlHelper htmlHelper, 
			string linkContent,
			string routeName, 
			string actionName, 
			string controllerName, 
			RouteValueDictionary values, 
			RouteValueDictionary htmlAttributes, 
			LinkOptions options)
		{
			string linkUrl = UrlHelper.GenerateUrl(routeName, actionName, controllerName, values, htmlHelper.RouteCollection, htmlHelper.ViewContext.RequestContext, true);
			// PlainContent is zero, so it inserts the text as raw HTML.
			var encodeContent = (options & LinkOptions.EncodeContent) != 0;
			var tag = new TagBuilder("a")
			           	{
			           		InnerHtml = encodeContent ? htmlHelper.Encode(linkContent) : linkContent
			           	};
			tag.MergeAttributes(htmlAttributes);
			// Neither merge replaces existing keys, so an href in htmlAttributes overrides the
			// generated URL.
			tag.MergeAttribute("href", linkUrl);
			return tag.ToString();
		}

	}

	[Flags]
	public enum LinkOptions
	{
		PlainContent = 0x00,
		EncodeContent = 0x01,
	}
}
