/*
 * One blog in the blogger.getUsersBlogs reply, with fields named after its XML-RPC members.
 */
namespace WeBlog.Services.MetaWeblog
{
    public struct BlogInfo
    {
        public string blogid;
        public string url;
        public string blogName;
    }
}
