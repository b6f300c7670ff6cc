/*
 * At application start, registers all areas and then the routes on the global route table.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace ZALTALOR.SitePointPrivateMessages.Web
{
    public partial class SitePointPrivateMessagesWebApp : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            RegisterRoutes(RouteTable.Routes);
        }
    }
}
