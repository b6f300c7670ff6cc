/*
 * Registers the app's routes. Requests for .axd handlers are ignored first; all other paths map to
 * controller, action and an optional id, defaulting to Home's Index.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace ZALTALOR.SitePointPrivateMessages.Web
{
    public partial class SitePointPrivateMessagesWebApp
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
