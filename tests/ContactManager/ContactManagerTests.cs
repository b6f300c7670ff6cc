/*
 * Drives the ContactManager MVC site in-process. The static constructor starts the app once and
 * puts a text view engine ahead of the real views. Run then executes one controller action against
 * a fresh HttpContext and returns what was written to the response. Tests compare that text, and
 * the ViewData and results the controllers leave, against the shipped sample database. AppConfig
 * lets App.config's settings be read while the class runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Website;
using Website.Controllers;
using Website.Models;
using Xunit;

namespace Tests.ContactManager
{
    public class ContactManagerTests : IClassFixture<AppConfig>
    {
        // The app as Global.asax joins it; the database is built afresh from the shipped SQL (App.config: ContactManager.db).
        static ContactManagerTests()
        {
            // Application_Start is non-public, so it is reached by reflection on a fresh
            // MvcApplication; it runs once per test run, since this is a static constructor.
            typeof(MvcApplication).GetMethod("Application_Start", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new MvcApplication(), null);
            // Index 0 puts this engine ahead of the engines Application_Start registered, and its
            // FindView never fails, so no other engine is ever consulted.
            ViewEngines.Engines.Insert(0, new TextViewEngine());
            // File.Delete does not throw when the file is absent, so the first run works too.
            File.Delete("ContactManager.db");
            File.Copy(Shipped(), "ContactManager.sql", true);
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this source file's path, so the SQL is
        /// found relative to the source tree, whatever the current directory is when the tests run.
        /// </summary>
        static string Shipped([CallerFilePath] string here = "")
        {
            return Path.Combine(Path.GetDirectoryName(here), "../../Website/App_Data/ContactManager.sql");
        }

        // Runs one request through the controller as MVC does (customErrors on, as in Web.config) and answers what the views wrote.
        static string Run(Controller controller, string action, string query)
        {
            var output = new StringWriter();
            // Each run replaces HttpContext.Current, so the response's StatusCode read after Run
            // belongs to the last request.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", query), new HttpResponse(output));
            var routeData = new RouteData();
            // The type name minus "Controller" gives the route value, e.g. HomeController gives
            // "Home"; Replace removes every occurrence, not just the suffix.
            routeData.Values["controller"] = controller.GetType().Name.Replace("Controller", "");
            routeData.Values["action"] = action;
            ((IController)controller).Execute(new RequestContext(new CustomErrorsOn(HttpContext.Current), routeData));
            return output.ToString();
        }

        [Fact]
        public void HomeShowsTheSearchFormOfTheSubController()
        {
            // The nested <SearchCriteria:...> shows the sub-controller ran while Index rendered,
            // and that the query's SearchText and Category reached it.
            Assert.Equal("<Index:I am a Home Controller/SearchCriteriaSubController<SearchCriteria:SearchText = Jo and Category = Friends>>",
                Run(new HomeController(), "Index", "SearchText=Jo&Category=Friends"));
        }

        [Fact]
        public void AboutShowsItsView()
        {
            Assert.Equal("<About:>", Run(new HomeController(), "About", ""));
        }

        [Fact]
        public void SearchRedirectsToTheContactsHoldingTheText()
        {
            var redirect = (RedirectToRouteResult)new SearchController().Search(new RouteInfo { SearchText = "an", Category = "All" });
            // The redirect only carries the criteria; the contacts are then fetched by running
            // ContactController with the same query.
            Assert.Equal(new object[] { "Search", "Contact", "an", "All" }, new[] { "action", "controller", "SearchText", "Category" }.Select(k => redirect.RouteValues[k]));

            var contacts = new ContactController();
            var page = Run(contacts, "Search", "SearchText=an&Category=All");

            Assert.Equal("<Search:I am a Contact controller<SearchCriteria:SearchText = an and Category = All>>", page);
            // The three first names, and their order, come from the shipped SQL data.
            Assert.Equal(new[] { "Danny", "Jane", "Sean" }, ((List<Contact>)contacts.ViewData["contactList"]).Select(c => c.FirstName));
        }

        [Fact]
        public void AnErrorShowsTheErrorView()
        {
            // The query value decodes to <script>. With custom errors on, the failure comes back
            // as the Error view and status 500 instead of an exception out of Run.
            Assert.Equal("<Error:>", Run(new HomeController(), "Index", "SearchText=%3Cscript%3E"));
            Assert.Equal(500, HttpContext.Current.Response.StatusCode);
        }

        [Fact]
        public void CriteriaSearchEveryColumnWithQuotesEscaped()
        {
            // A null category gives a LIKE over all four columns; the single quote in O'B is
            // doubled, so O''B stays inside the SQL string literal.
            Assert.Equal("[FirstName] LIKE '%O''B%' OR [LastName] LIKE '%O''B%' OR [Email] LIKE '%O''B%' OR [Phone] LIKE '%O''B%'",
                SearchHelper.GetSqlCriteria("O'B", null));
            // The same criteria run against the database match only O'Brien, so the escaped quote
            // is matched literally.
            Assert.Equal(new[] { "O'Brien" }, new ContactManagerEntities().GetContacts(SearchHelper.GetSqlCriteria("O'B", null)).Select(c => c.LastName));
        }

        /// <summary>
        /// MVC's HandleErrorAttribute acts only when IsCustomErrorEnabled is true; this wrapper
        /// answers true whatever the request's real configuration says.
        /// </summary>
        class CustomErrorsOn : HttpContextWrapper
        {
            public CustomErrorsOn(HttpContext context) : base(context) { }
            public override bool IsCustomErrorEnabled { get { return true; } }
        }

        // Instead of the WebForms views: each writes <name:ViewData["text"]> and renders the sub-controllers where it stands.
        class TextViewEngine : IViewEngine
        {
            /// <summary>
            /// The view name becomes the tag the view writes, so "Index" renders as
            /// "&lt;Index:...&gt;"; master name and cache flag are ignored.
            /// </summary>
            public ViewEngineResult FindView(ControllerContext context, string viewName, string masterName, bool useCache)
            {
                return new ViewEngineResult(new TextView { Name = viewName }, this);
            }

            public ViewEngineResult FindPartialView(ControllerContext context, string viewName, bool useCache)
            {
                return FindView(context, viewName, null, useCache);
            }

            /// <summary>
            /// Views hold nothing to free, so release does nothing.
            /// </summary>
            public void ReleaseView(ControllerContext context, IView view) { }
        }

        class TextView : IView
        {
            public string Name;

            public void Render(ViewContext viewContext, TextWriter writer)
            {
                writer.Write("<" + Name + ":" + viewContext.ViewData["text"]);
                // Sub-controllers appear as Action values in ViewData; calling each one here
                // places its output between this view's text and its closing ">".
                foreach (var subController in viewContext.ViewData.Values.OfType<Action>()) subController();
                writer.Write(">");
            }
        }
    }
}
