/*
 * Serves the home and about pages; Index receives a search criteria subcontroller as an action
 * argument and passes a fixed text to its view through ViewData.
 */
using System.Web;
using System.Web.Mvc;
using MvcContrib.Filters;
using Website.Models;
using Website.Controllers.SubControllers;
using System.Data.SqlClient;

namespace Website.Controllers
{
    /// <summary>
    /// Unhandled exceptions render the Error view when custom errors are enabled.
    /// </summary>
    [HandleError]
    [SubControllerActionToViewData]
    public class HomeController : Controller
    {
        public ActionResult Index(SearchCriteriaSubController searchCriteria)
        {
            ViewData["text"] = "I am a Home Controller/SearchCriteriaSubController";
            return View();
        }

        public ActionResult About()
        {
            return View();
        }
    }
}
