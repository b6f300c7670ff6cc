/*
 * Home controller that serves the application's default start page.
 */
using System.Web.Mvc;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Web.Controllers
{
    public class HomeController : SpPmControllerBase
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
