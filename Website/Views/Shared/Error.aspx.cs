using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mvc;

namespace Website.Views.Shared
{
    public partial class Error : System.Web.Mvc.ViewPage<HandleErrorInfo>
    {
    }
}
