/*
 * Runs a contact search: the bound route values go into ViewData, SearchHelper turns them into an
 * OR condition, the GetContacts function import runs it, and the default view receives the matches
 * under "contactList".
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Website.Controllers;
using Website.Models;
using MvcContrib.Filters;
using Website.Controllers.SubControllers;
using System.Data.SqlClient;

namespace Website.Controllers
{
    [SubControllerActionToViewData]
    public class ContactController : Controller
    {
        public ActionResult Search(RouteInfo routeValues, SearchCriteriaSubController searchCriteria)
        {
            ViewData["SearchText"] = routeValues.SearchText;
            ViewData["Category"] = routeValues.Category;
            ViewData["text"] = "I am a Contact controller";

            // search the matching contacts based on criteria
            using (ContactManagerEntities context = new ContactManagerEntities())
            {
                string criteria = SearchHelper.GetSqlCriteria(
                    routeValues.SearchText, routeValues.Category);
                // ToList runs the query while the context is still open, so the list can be used
                // after the using block disposes the context.
                List<Contact> contactList = context.GetContacts(criteria).ToList();

                ViewData["contactList"] = contactList;
            }

            return View();
        }
    }
}
