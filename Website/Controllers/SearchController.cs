/*
 * Accepts the posted search form and redirects to the Search action of the controller picked for
 * the category, forwarding text and category as route values.
 */
using System.Web;
using System.Web.Mvc;

namespace Website.Controllers
{
    public class SearchController : Controller
    {
        [AcceptVerbs(HttpVerbs.Post)]
        public ActionResult Search(RouteInfo routeValues)
        {
            // compute parameters
            string toAction = "Search";
            string toController = SearchHelper.GetControllerName(
                routeValues.Category);

            return RedirectToAction(toAction, toController, routeValues);
        }
    }
}
