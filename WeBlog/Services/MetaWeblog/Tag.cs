namespace WeBlog.Services.MetaWeblog
{
    /// <summary>
    /// A value type with public fields, so assignment copies all six.
    /// </summary>
    public struct Tag
    {
        public int tag_id;
        public string name;
        public int count;
        public string slug;
        public string html_url;
        public string rss_url;
    }
}
