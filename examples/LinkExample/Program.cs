/*
 * Builds links in a console program, with no web server. A fake HttpContext supplies just the
 * request and response members that routing and URL generation touch, and an HtmlHelper is built
 * over it. The program then prints three links. The first two use the expression-based ActionLink
 * on text that contains markup, one with LinkOptions.EncodeContent and one with PlainContent. The
 * third passes an href attribute to GenerateLink.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MvcContrib.UI.Html;

namespace LinkExample
{
	public class ProductsController : Controller
	{
		public ActionResult Details(int id)
		{
			// This method is referenced only inside the ActionLink expressions and is never
			// executed here.
			return null;
		}
	}

	// Just enough of a request for routing to build URLs outside a web server.
	class FakeRequest : HttpRequestBase
	{
		public override string ApplicationPath { get { return "/"; } }
		public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
		public override string PathInfo { get { return ""; } }
		public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
	}

	class FakeResponse : HttpResponseBase
	{
		/// <summary>
		/// Returning the path unchanged leaves generated URLs exactly as routing built them.
		/// </summary>
		public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
	}

	class FakeHttpContext : HttpContextBase
	{
		readonly HttpRequestBase request = new FakeRequest();
		readonly HttpResponseBase response = new FakeResponse();
		/// <summary>
		/// Items is one Hashtable kept for the context's whole life, so a value stored during one
		/// call is still there on the next read.
		/// </summary>
		readonly System.Collections.IDictionary items = new System.Collections.Hashtable();
		public override HttpRequestBase Request { get { return request; } }
		public override HttpResponseBase Response { get { return response; } }
		public override System.Collections.IDictionary Items { get { return items; } }
	}

	class ViewDataContainer : IViewDataContainer
	{
		public ViewDataDictionary ViewData { get; set; }
	}

	class Program
	{
		static void Main()
		{
			var routes = new RouteCollection();
			routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = "" });
			var httpContext = new FakeHttpContext();
			// With path "~/" and empty PathInfo, the request matches the Default route, giving
			// RouteData with controller Home and action Index.
			var viewContext = new ViewContext { HttpContext = httpContext, RouteData = routes.GetRouteData(httpContext) };
			var html = new HtmlHelper(viewContext, new ViewDataContainer { ViewData = new ViewDataDictionary() }, routes);

			Console.WriteLine(html.ActionLink<ProductsController>(c => c.Details(5), "<b>Widget</b>", new { @class = "product" }, LinkOptions.EncodeContent));
			Console.WriteLine(html.ActionLink<ProductsController>(c => c.Details(7), "<b>Gadget</b>", null, LinkOptions.PlainContent));
			Console.WriteLine(html.GenerateLink("Elsewhere", null, "Index", "Home", null,
				new RouteValueDictionary(new { href = "http://www.example.org/" }), LinkOptions.PlainContent));
		}
	}
}
