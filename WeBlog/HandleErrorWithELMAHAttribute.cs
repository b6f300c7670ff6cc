using System.Web;
using System.Web.Mvc;

namespace WeBlog
{
    /// <summary>
    /// Shows the Error view for an unhandled exception (customErrors on); no error log is kept.
    /// </summary>
    public class HandleErrorWithELMAHAttribute : HandleErrorAttribute
    {
        public override void OnException(ExceptionContext filterContext)
        {
            // Let a 404 or other non-500 HttpException through, as MVC does where HttpException keeps its code.
            var http = filterContext.Exception as HttpException;
            if (http != null && http.GetHttpCode() != 500) return;
            base.OnException(filterContext);
        }
    }
}
