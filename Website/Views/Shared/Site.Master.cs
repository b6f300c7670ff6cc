/*
 * Master page code-behind that holds the MainContent placeholder the views fill.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Website.Views.Shared
{
    public partial class Site : System.Web.Mvc.ViewMasterPage
    {
        protected ContentPlaceHolder MainContent;
    }
}
