/*
 * Works out who is calling for every controller and turns a NotFoundException into the NotFound
 * view. The constructor reads a User from the session "User" key, falling back to a subscriber
 * User. It then takes the request principal, or the thread principal outside a request. When that
 * principal is authenticated, it is replaced by a GenericPrincipal carrying that User's roles and
 * written back, so later role checks see those roles.
 */
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using WeBlog.Models;

namespace WeBlog.Controllers {
    [HandleErrorWithELMAH]
    public class ApplicationController : Controller {
        public IPrincipal Principal { get; set; }

        public ApplicationController() {
            // get the current user
            if (System.Web.HttpContext.Current != null) {
                if (System.Web.HttpContext.Current.Session != null) {
                    if (System.Web.HttpContext.Current.Session["User"] != null) CurrentUser = System.Web.HttpContext.Current.Session["User"] as User;
                }
            }
            // A fresh subscriber User stands in when the session holds none, so
            // CurrentUser.GetRoles() below has an object to call.
            if (CurrentUser == null) CurrentUser = new User {RoleFlag = RoleValues.Subscriber};

            if (System.Web.HttpContext.Current != null) {
                if (System.Web.HttpContext.Current.User != null) {
                    this.Principal = System.Web.HttpContext.Current.User;
                }
            }
            else {
                // With no HttpContext, as outside a web request, the thread's principal is used
                // instead.
                if (System.Threading.Thread.CurrentPrincipal != null) this.Principal = System.Threading.Thread.CurrentPrincipal;
            }

            if (this.Principal.Identity.IsAuthenticated) {
                // Roles come from the session User, not from the identity, so an authenticated
                // identity with no session User gets subscriber roles.
                this.Principal = new GenericPrincipal(this.Principal.Identity, CurrentUser.GetRoles());

                if (System.Web.HttpContext.Current != null)
                    System.Web.HttpContext.Current.User = this.Principal;
                else
                    System.Threading.Thread.CurrentPrincipal = this.Principal;
            }


        }
        public User CurrentUser { get; set; }

        public ActionResult NotFound() {
            return View("NotFound");
        }

        public ActionResult PermissionDenied() {
            return View("PermissionDenied");
        }

        /// <summary>
        /// Only NotFoundException is handled here; every other exception goes to the base handling.
        /// </summary>
        protected override void OnException(ExceptionContext filterContext) {
            if (filterContext.Exception is NotFoundException) {
                filterContext.Result = NotFound();
                filterContext.ExceptionHandled = true;
            } else base.OnException(filterContext);
        }
    }
}
