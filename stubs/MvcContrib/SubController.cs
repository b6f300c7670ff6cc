// Stands in for MvcContrib's SubController: a controller whose action runs inside another controller's request.
using System.Web.Mvc;

namespace MvcContrib
{
    public class SubController : Controller
    {
    }
}
