using System.Web.Mvc;

namespace WeBlog
{
    /// <summary>
    /// Lets in signed-in users holding any of the roles; a signed-in user without them gets the
    /// PermissionDenied view, anyone else the log on page.
    /// </summary>
    public class WeBlogAuthorizeAttribute : AuthorizeAttribute
    {
        public WeBlogAuthorizeAttribute(params string[] roles)
        {
            Roles = string.Join(",", roles);
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            if (filterContext.HttpContext.User.Identity.IsAuthenticated)
                filterContext.Result = new ViewResult { ViewName = "PermissionDenied" };
            else
                base.HandleUnauthorizedRequest(filterContext);
        }
    }
}
