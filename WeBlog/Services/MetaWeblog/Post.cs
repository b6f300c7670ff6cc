/*
 * A post in the shape that metaWeblog newPost, editPost, getPost and getRecentPosts send and
 * return; its fields keep their XML-RPC member names.
 */
using System;

namespace WeBlog.Services.MetaWeblog
{
    public struct Post
    {
        public DateTime dateCreated;
        public string description;
        public string title;
        public string[] categories;
        public string permalink;
        public string postid;
        public string userid;
        public string wp_slug;
        public string mt_keywords;
    }
}
