/*
 * Registers routing at startup and replaces the default model binder with MvcContrib's
 * SubControllerBinder, which then binds action parameters such as RouteInfo and
 * SearchCriteriaSubController.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Website
{
    public class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = "" }
            );
        }

        protected void Application_Start()
        {
            RegisterRoutes(RouteTable.Routes);
            System.Web.Mvc.ModelBinders.Binders.DefaultBinder = new MvcContrib.Binders.SubControllerBinder();
        }
    }
}
