/*
 * Holds the search form's fields, with defaults that make an unbound form count as empty.
 */
namespace ZALTALOR.SitePointPrivateMessages.Web.Models
{
    public class MessageSearchFormOptions
    {
        public MessageSearchFormOptions()
        {
            SelectedFolders = new string[]{};
            SelectedUsers = new int[]{};
            SearchTerm = string.Empty;
            IncludeUsers = true;
        }

        public bool IncludeUsers { get; set; }

        public string SearchTerm { get; set; }

        public string[] SelectedFolders { get; set; }

        public int[] SelectedUsers { get; set; }

        /// <summary>
        /// True only at the defaults. For example, IncludeUsers false on its own makes it false, so
        /// Index runs a search rather than listing everything.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (string.IsNullOrEmpty(SearchTerm) && SelectedFolders.Length == 0 && SelectedUsers.Length == 0 &&
                    IncludeUsers)
                    return true;
                else
                    return false;
            }
        }
    }
}
