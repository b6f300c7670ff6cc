/*
 * One category in the metaWeblog.getCategories reply; each field is serialized under its own name.
 */
namespace WeBlog.Services.MetaWeblog
{
    public struct CategoryInfo
    {
        public string description;
        public string htmlUrl;
        public string rssUrl;
        public string title;
        public string categoryid;
    }
}
