/*
 * The blogger.getUserInfo reply for the user named in the call, with one string per XML-RPC
 * member.
 */
namespace WeBlog.Services.MetaWeblog
{
    public struct UserInfo
    {
        public string userid;
        public string firstname;
        public string lastname;
        public string nickname;
        public string email;
        public string url;
    }
}
