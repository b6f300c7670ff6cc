/*
 * Declares the XML-RPC calls a blog client makes. XmlRpcMethod binds each method to its wire name,
 * so the XML-RPC library can dispatch requests by that name. Every call carries the username and
 * password as plain arguments. The structs in this namespace are the shapes of the requests and
 * replies.
 */
using CookComputing.XmlRpc;

namespace WeBlog.Services.MetaWeblog
{
    public interface IMetaWeblog
    {
        [XmlRpcMethod("blogger.getUsersBlogs")]
        BlogInfo[] GetUsersBlogs(string key, string username, string password);

        [XmlRpcMethod("blogger.getUserInfo")]
        UserInfo GetUserInfo(string key, string username, string password);

        [XmlRpcMethod("blogger.deletePost")]
        bool DeletePost(string key, string postid, string username, string password, bool publish);

        [XmlRpcMethod("metaWeblog.getCategories")]
        CategoryInfo[] GetCategories(string blogid, string username, string password);

        [XmlRpcMethod("metaWeblog.newPost")]
        string AddPost(string blogid, string username, string password, Post post, bool publish);

        [XmlRpcMethod("metaWeblog.editPost")]
        bool UpdatePost(string postid, string username, string password, Post post, bool publish);

        [XmlRpcMethod("metaWeblog.getPost")]
        Post GetPost(string postid, string username, string password);

        [XmlRpcMethod("metaWeblog.getRecentPosts")]
        Post[] GetRecentPosts(string blogid, string username, string password, int numberOfPosts);

        /// <summary>
        /// The media object carries the file's name and bytes, which go over the wire as base64.
        /// The reply holds the URL of the stored file.
        /// </summary>
        [XmlRpcMethod("metaWeblog.newMediaObject")]
        MediaObjectInfo NewMediaObject(string blogid, string username, string password, MediaObject mediaObject);

        [XmlRpcMethod("wp.getAuthors")]
        Author[] GetAuthors(string blogid, string username, string password);

        [XmlRpcMethod("wp.getTags")]
        Tag[] GetTags(string blogid, string username, string password);
    }
}
