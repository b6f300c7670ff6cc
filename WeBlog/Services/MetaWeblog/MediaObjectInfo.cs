/*
 * The reply to metaWeblog.newMediaObject, giving the address of the stored file.
 */
namespace WeBlog.Services.MetaWeblog
{
    public struct MediaObjectInfo
    {
        public string url;
    }
}
