/*
 * Sub-controller action that writes the bound search text and category into its own ViewData under
 * "text" and renders its default view.
 */
using MvcContrib;
using System.Web.Mvc;
using Website.Controllers;

namespace Website.Controllers.SubControllers
{
    public class SearchCriteriaSubController : SubController
    {
        public ViewResult SearchCriteria(RouteInfo routeValues)
        {
            ViewData["text"] = "SearchText = " 
                + routeValues.SearchText + " and Category = " 
                + routeValues.Category;
            return View();
        }
    }
}
