/*
 * Carries the search text and category through model binding, from the posted form through the
 * redirect to the contact search.
 */
using System.Web;

namespace Website.Controllers
{
    public class RouteInfo
    {
        private string category;
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; }
        }
    }
}
