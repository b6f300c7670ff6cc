/*
 * Builds an in-memory HTTP context so blog controllers can run in tests without a web server. For
 * wires a controller to a fresh Web: a request that parses the given query string, route values
 * naming the controller and the Index action, and a UrlHelper over the global route table. The
 * nested request, response, session and server types answer only the members they override.
 * MapPath resolves app-relative paths under Root, which is found once by climbing from the test
 * assembly's base directory to the first folder holding WeBlog/Global.asax.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Tests.WeBlog.Pages
{
    /// <summary>
    /// The request parts the blog's controllers and its view engine read, over the web root in the checkout.
    /// </summary>
    class Web : HttpContextBase
    {
        /// <summary>
        /// Set once, when the type is first used, and shared by MapPath in every context.
        /// </summary>
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        readonly Req _request;
        readonly Resp _response = new Resp();
        readonly ServerUtility _server = new ServerUtility();
        /// <summary>
        /// Each Web owns its own session table, so values stored in one test's context are not seen
        /// in another's.
        /// </summary>
        readonly SessionState _session = new SessionState();

        public Web(string query = "") { _request = new Req(query); }

        static string FindRoot(string dir)
        {
            var root = Path.Combine(dir, "WeBlog");
            // Recurses upward until a WeBlog folder holding Global.asax is found. The trailing
            // slash is trimmed so GetDirectoryName moves up a level instead of returning the same
            // folder. From /src/tests/bin/ it tries /src/tests/bin/WeBlog, then /src/tests/WeBlog,
            // then /src/WeBlog.
            return File.Exists(Path.Combine(root, "Global.asax")) ? root : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));
        }

        public override HttpRequestBase Request { get { return _request; } }
        public override HttpResponseBase Response { get { return _response; } }
        public override HttpServerUtilityBase Server { get { return _server; } }
        public override HttpSessionStateBase Session { get { return _session; } }
        /// <summary>
        /// Reports custom errors as enabled, so MVC error handling that checks this flag takes its
        /// custom-error path.
        /// </summary>
        public override bool IsCustomErrorEnabled { get { return true; } }
        /// <summary>
        /// Each read gives a new empty table, so nothing stored through Items is there on a later
        /// read.
        /// </summary>
        public override System.Collections.IDictionary Items { get { return new System.Collections.Hashtable(); } }

        /// <summary>
        /// Sets the controller's ControllerContext and Url as side effects and returns that same
        /// context. The action is always Index, and the controller name defaults to Post.
        /// </summary>
        public static ControllerContext For(Controller controller, string query = "", string controllerName = "Post")
        {
            var data = new RouteData();
            data.Values["controller"] = controllerName;
            data.Values["action"] = "Index";
            controller.ControllerContext = new ControllerContext(new Web(query), data, controller);
            // The UrlHelper uses the new request context, so generated URLs rest on the fixed
            // application path "/" and the unchanged paths from ApplyAppPathModifier.
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext, RouteTable.Routes);
            return controller.ControllerContext;
        }

        class Req : HttpRequestBase
        {
            readonly NameValueCollection _query;
            /// <summary>
            /// For example, "page=2&amp;tag=x" gives page=2 and tag=x, and an empty string gives an
            /// empty collection.
            /// </summary>
            public Req(string query) { _query = HttpUtility.ParseQueryString(query); }
            public override NameValueCollection QueryString { get { return _query; } }
            /// <summary>
            /// Form, server variables and cookies are new empty collections on every read.
            /// </summary>
            public override NameValueCollection Form { get { return new NameValueCollection(); } }
            public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
            /// <summary>
            /// The indexer reads only the query string, so request[key] is null for any key that is
            /// not in the query.
            /// </summary>
            public override string this[string key] { get { return _query[key]; } }
            public override HttpCookieCollection Cookies { get { return new HttpCookieCollection(); } }
            public override bool IsAuthenticated { get { return false; } }
            public override string UserHostAddress { get { return "127.0.0.1"; } }
            public override string ApplicationPath { get { return "/"; } }
            public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
            public override string PathInfo { get { return ""; } }
            public override Uri Url { get { return new Uri("http://127.0.0.1:8081/"); } }
        }

        class Resp : HttpResponseBase
        {
            readonly HttpCookieCollection _cookies = new HttpCookieCollection();
            public override int StatusCode { get; set; }
            public override bool TrySkipIisCustomErrors { get; set; }
            /// <summary>
            /// Clear does nothing, and ApplyAppPathModifier returns virtual paths unchanged.
            /// </summary>
            public override void Clear() { }
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
            /// <summary>
            /// One collection lasts for the response's life, so cookies a controller sets can be
            /// read back afterwards.
            /// </summary>
            public override HttpCookieCollection Cookies { get { return _cookies; } }
        }

        class SessionState : HttpSessionStateBase
        {
            readonly System.Collections.Hashtable _items = new System.Collections.Hashtable();
            public override object this[string name] { get { return _items[name]; } set { _items[name] = value; } }
            public override void Remove(string name) { _items.Remove(name); }
        }

        class ServerUtility : HttpServerUtilityBase
        {
            /// <summary>
            /// Strips any leading "~" and "/" so that Path.Combine does not treat the path as
            /// rooted and drop Root. For example, "~/App_Data/x" maps to Root/App_Data/x.
            /// </summary>
            public override string MapPath(string path) { return Path.Combine(Root, path.TrimStart('~', '/')); }
        }
    }
}
