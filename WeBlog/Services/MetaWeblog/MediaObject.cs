/*
 * An uploaded file for metaWeblog.newMediaObject: its name and raw bytes.
 */
namespace WeBlog.Services.MetaWeblog
{
    public struct MediaObject
    {
        public string name;
        public byte[] bits;
    }
}
