/*
 * One author in the wp.getAuthors reply; the field names are the XML-RPC member names.
 */
namespace WeBlog.Services.MetaWeblog
{
    public struct Author
    {
        public string user_id;
        public string user_login;
        public string display_name;
        public string user_email;
        public string meta_value;
    }
}
