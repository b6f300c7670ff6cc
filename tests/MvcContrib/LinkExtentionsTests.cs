/*
 * Tests MvcContrib's link helpers against a hand-built HtmlHelper. Html() maps one default route
 * and matches it against a fake request at the site root, so route values resolve as for a real
 * page. The fake context supplies only what routing and URL generation read: application path,
 * request path, server variables, an Items dictionary and an unchanged path modifier. Each test
 * builds a link and compares the exact markup, attribute order included.
 */
using System.Collections.Specialized;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MvcContrib.UI.Html;
using Xunit;

namespace Tests.Libraries
{
    public class ProductsController : Controller
    {
        /// <summary>
        /// Details is never executed; it only appears inside expression trees, from which the
        /// controller, action and id are read.
        /// </summary>
        public ActionResult Details(int id) { return null; }
    }

    public class LinkExtentionsTests
    {
        class Request : HttpRequestBase
        {
            public override string ApplicationPath { get { return "/"; } }
            /// <summary>
            /// "~/" with an empty PathInfo makes the default route match with controller Home and
            /// action Index.
            /// </summary>
            public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
            public override string PathInfo { get { return ""; } }
            public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
        }

        class Response : HttpResponseBase
        {
            /// <summary>
            /// Returning the path unchanged keeps generated URLs exactly as routing builds them.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        }

        class Context : HttpContextBase
        {
            /// <summary>
            /// Items keeps one dictionary for the context's life, so anything stored there is found
            /// again. Request and Response hold no state, so a new one per call is enough.
            /// </summary>
            readonly System.Collections.IDictionary items = new System.Collections.Hashtable();
            public override HttpRequestBase Request { get { return new Request(); } }
            public override HttpResponseBase Response { get { return new Response(); } }
            public override System.Collections.IDictionary Items { get { return items; } }
        }

        class Container : IViewDataContainer
        {
            public ViewDataDictionary ViewData { get; set; }
        }

        static HtmlHelper Html()
        {
            var routes = new RouteCollection();
            routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = "" });
            var context = new Context();
            var viewContext = new ViewContext { HttpContext = context, RouteData = routes.GetRouteData(context) };
            return new HtmlHelper(viewContext, new Container { ViewData = new ViewDataDictionary() }, routes);
        }

        [Fact]
        public void ActionLinkRoutesTheExpressionAndEncodesTheText()
        {
            // The expression c => c.Details(5) yields /Products/Details/5; EncodeContent
            // HTML-encodes the link text, and the class attribute is written before href.
            Assert.Equal("<a class=\"p\" href=\"/Products/Details/5\">&lt;b&gt;Widget&lt;/b&gt;</a>",
                Html().ActionLink<ProductsController>(c => c.Details(5), "<b>Widget</b>", new { @class = "p" }, LinkOptions.EncodeContent));
        }

        [Fact]
        public void PlainContentIsNotEncoded()
        {
            // PlainContent writes the markup of the text as given, and a null attribute object
            // adds no attributes.
            Assert.Equal("<a href=\"/Products/Details/7\"><b>Gadget</b></a>",
                Html().ActionLink<ProductsController>(c => c.Details(7), "<b>Gadget</b>", null, LinkOptions.PlainContent));
        }

        [Fact]
        public void HrefInHtmlAttributesWins()
        {
            // The href given in the attributes replaces the URL the route values Index/Home would
            // produce.
            Assert.Equal("<a href=\"http://www.example.org/\">Elsewhere</a>", Html().GenerateLink("Elsewhere", null, "Index", "Home", null,
                new RouteValueDictionary(new { href = "http://www.example.org/" }), LinkOptions.PlainContent));
        }
    }
}
