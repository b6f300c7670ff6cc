using System.Web.Mvc;

namespace WeBlog
{
    /// <summary>
    /// Shows the Error view for an unhandled exception (customErrors on); no error log is kept.
    /// </summary>
    public class HandleErrorWithELMAHAttribute : HandleErrorAttribute
    {
    }
}
