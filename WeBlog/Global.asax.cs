/*
 * Configures the application at startup: it sets the database initializer, starts Ninject,
 * replaces the view engines with WeBlogViewEngine, registers areas and then fills the route table.
 * Routes are matched in the order they are added, so the prefixed routes for images, files,
 * categories, posts, pages and tags are tried before the catch-all {controller}/{action}/{id},
 * which defaults to Post/Index.
 */
using System.Data.Entity.Database;
using System.Web.Mvc;
using System.Web.Routing;
using WeBlog.DataContext;

namespace WeBlog
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Keeps requests for .axd resource handlers out of MVC, so those handlers serve them
            // directly.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Leave the MetaWeblog API handler out of routing
            routes.IgnoreRoute("Services/MetaWeblogAPI.ashx");

            // Images
            routes.MapRoute(
                "ViewImages",
                "Images/{id}",
                new { controller = "Home", action = "GetImage", id = UrlParameter.Optional });
            
            // Files
            routes.MapRoute(
                "ViewFiles",
                "Files/{id}",
                new { controller = "Home", action = "GetFile", id = UrlParameter.Optional });

            // Categories
            routes.MapRoute(
                "ViewCategory",
                "Categories/{name}",
                new { controller = "Category", action = "Details", id = UrlParameter.Optional } // Parameter defaults
            );

            // Details
            routes.MapRoute(
                "ViewPost",
                "Posts/{slug}",
                new { controller = "Post", action = "Details", id = UrlParameter.Optional } // Parameter defaults
            );

            // Pages
            routes.MapRoute(
                "ViewPage", 
                "Pages/{slug}",
                new { controller = "Page", action = "Details", id = UrlParameter.Optional }
            );

            // Tags
            routes.MapRoute
            (
                "ViewTag",
                "Tags/{name}",
                new { controller = "Tag", action = "Details", id = UrlParameter.Optional }
            );

            // Edit & Delete
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Post", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );
        }

        protected void Application_Start()
        {
            // If the database does not exist set it to be initialized
            DbDatabase.SetInitializer(new WeBlogContextInitializer());

            // Dependency injection is started before any request is handled, since the controllers
            // only have constructors that take their repositories and services.
            AppStart_NinjectMVC3.Start();
            // Remove any default view engines
            ViewEngines.Engines.Clear();

            // Add the predefined view locations
            ViewEngines.Engines.Add(new WeBlogViewEngine());

            // Areas are registered before RegisterRoutes, so their routes sit ahead of the
            // catch-all Default route in the table.
            AreaRegistration.RegisterAllAreas();

            RegisterRoutes(RouteTable.Routes);
        }
    }
}
