/*
 * Serves the MetaWeblog XML-RPC API over the post repository and the site settings. Every endpoint
 * first calls ValidateUser, which finds the user by email and refuses unknown users, Subscribers
 * and failed password checks; a refusal throws an XmlRpcFaultException with code 0. Write
 * endpoints copy client fields onto a post entity, rebuild its categories and tags through
 * UpdateCategories and UpdateTags, and only then call Save on the repository, so every change
 * reaches the database at once. Updates and deletes also pass CanChangePost, which lets Admins and
 * Editors change any post and other users only their own.
 */
using CookComputing.XmlRpc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using WeBlog.Helpers;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;

namespace WeBlog.Services.MetaWeblog
{
    public class MetaWeblog : XmlRpcService, IMetaWeblog
    {
        readonly ISiteConfiguration _settings;
        readonly IPostRepository _postRepository;

        /// <summary>
        /// Builds the service with a new PostRepository and SiteConfiguration; the other
        /// constructor accepts replacements for both.
        /// </summary>
        public MetaWeblog()
            : this(new PostRepository(), new SiteConfiguration())
        {

        }

        public MetaWeblog(IPostRepository postRepository, ISiteConfiguration siteConfiguration)
        {
            _settings = siteConfiguration;
            _postRepository = postRepository;
        }

        private Uri Makelink(string controller, string action, string id)
        {
            // Uses the scheme and host of the current HTTP request, so it only works while a
            // request is being handled.
            var uriBase = new Uri(HttpContext.Current.Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped));
            // With an empty action the result is base/controller/id, otherwise
            // base/controller/action/id; e.g. ("Tags", "", "news") gives the path /Tags/news.
            return string.IsNullOrWhiteSpace(action) ? new Uri(string.Format("{0}{1}/{2}", uriBase, controller, id))
                : new Uri(string.Format("{0}{1}/{2}/{3}", uriBase, controller, action, id));
        }

        private User FindByEmail(string email)
        {
            // Matches the email exactly. SingleOrDefault returns null when no user has it and
            // throws if more than one does.
            return _postRepository.FindUsers().SingleOrDefault(x => x.Email == email);
        }

        public Author[] GetAuthors(string blogid, string username, string password)
        {
            if (ValidateUser(username, password))
            {
                var user = FindByEmail(username);
                var authors = _postRepository.FindAuthors();

                // Contributors and Authors get only their own entry; users in neither role get
                // every author.
                if (user.IsInRole("Contributor") || user.IsInRole("Author"))
                    authors = authors.Where(x => x.Email == username);

                return authors.Select(x => new Author
                {
                    user_id = x.UserId.ToString(),
                    user_login = x.Email,
                    display_name = x.FullName,
                    user_email = x.Email,
                    meta_value = ""
                }).ToArray();
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        public Tag[] GetTags(string blogid, string username, string password)
        {
            if (ValidateUser(username, password))
            {
                // ToList loads the tags first, so the Select that calls Makelink runs in memory
                // rather than in the database query.
                var tags = _postRepository.FindTags().OrderBy(x => x.Name).ToList();
                var results = tags.Select(x => new Tag
                {
                    name = x.Name,
                    count = x.Posts.Count,
                    tag_id = 1, //NOTE - Unused data, fake it.
                    slug = x.Name, //NOTE - Unused data, fake it.
                    html_url = Makelink("Tags", string.Empty, x.Name).PathAndQuery,
                    rss_url = Makelink("Tags", string.Empty, x.Name).PathAndQuery
                });

                return results.ToArray();
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        /// <summary>
        /// Replaces the post's categories with those named in the array. Names that match no
        /// category are skipped without error.
        /// </summary>
        private void UpdateCategories(Models.Post post, string[] categories)
        {
            if (post.Categories != null)
                post.Categories.Clear();

            // An empty array leaves the post with no categories.
            if (categories.Length == 0) return;

            foreach (var name in categories)
            {
                var category = _postRepository.FindCategories().SingleOrDefault(x => x.Name == name);
                if (category != null)
                    post.Categories.Add(category);
            }
        }

        /// <summary>
        /// Replaces the post's tags with those parsed from the keyword string, reusing a stored tag
        /// of the same name or creating a new one.
        /// </summary>
        private void UpdateTags(Models.Post post, string tagsString)
        {
            if (post.Tags != null)
                post.Tags.Clear();

            tagsString = tagsString.Trim();
            // Splitting on runs of non-word characters makes commas, spaces and punctuation all
            // separators: "c#, asp-net" gives "c", "asp" and "net".
            string[] tagStrings = Regex.Split(tagsString, @"\W+");

            foreach (var tag in tagStrings)
            {
                // Regex.Split yields an empty piece when the text starts with a separator, e.g.
                // "#tag" gives "" then "tag"; such pieces are skipped.
                if (string.IsNullOrWhiteSpace(tag))
                    continue;

                var t = _postRepository.FindTags().SingleOrDefault(x => x.Name == tag);
                if (t == null)
                {
                    // A new tag is only linked to the post here; it is stored with the post when
                    // the caller calls Save.
                    t = new Models.Tag { Name = tag };
                }
                post.Tags.Add(t);
            }
        }

        string IMetaWeblog.AddPost(string blogid, string username, string password, Post post, bool publish)
        {
            if (ValidateUser(username, password))
            {
                User user = FindByEmail(username);
                var newPost = new WeBlog.Models.Post();
                newPost.Title = post.title;
                newPost.Content = post.description;
                newPost.LastModified = DateTime.Now;
                newPost.Published = publish;
                newPost.Slug = post.wp_slug;

                // Without a client slug, the slug is derived from the title through
                // Utils.RemoveIllegalCharacters.
                if (string.IsNullOrWhiteSpace(post.wp_slug))
                    newPost.Slug = Utils.RemoveIllegalCharacters(newPost.Title);


                newPost.AreCommentsEnabled = _settings.AreCommentsEnabled;
                // Only a published post gets a PublishDate; a draft keeps it null, which keeps it
                // out of GetRecentPosts.
                if (newPost.Published)
                    newPost.PublishDate = DateTime.Now;

                newPost.Author = user;
                // The post is added before its categories and tags are set; the single Save below
                // writes all of it, and PostId is read only after that Save.
                _postRepository.Add(newPost);

                UpdateCategories(newPost, post.categories);
                UpdateTags(newPost, post.mt_keywords);

                _postRepository.Save();

                return newPost.PostId.ToString();
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        bool IMetaWeblog.UpdatePost(string postid, string username, string password, Post post, bool publish)
        {
            if (ValidateUser(username, password))
            {
                User user = FindByEmail(username);
                // int.Parse throws a FormatException when the id is not numeric.
                int id = int.Parse(postid);

                var originalPost = _postRepository.FindById(id);
                if (!CanChangePost(user, originalPost))
                    throw new XmlRpcFaultException(0, Strings.Validation_PermissionDenied);
                originalPost.Title = post.title;
                originalPost.Content = post.description;
                originalPost.LastModified = DateTime.Now;
                originalPost.Published = publish;
                originalPost.Slug = post.wp_slug;

                if (string.IsNullOrWhiteSpace(post.wp_slug))
                    originalPost.Slug = Utils.RemoveIllegalCharacters(originalPost.Title);

                // A post keeps its first PublishDate when published again, and unpublishing leaves
                // the date in place.
                if (originalPost.Published && originalPost.PublishDate == null)
                    originalPost.PublishDate = DateTime.Now;
                // The existing author is kept; the editing user becomes the author only when the
                // post had none.
                originalPost.Author = originalPost.Author ?? user;

                UpdateCategories(originalPost, post.categories);
                UpdateTags(originalPost, post.mt_keywords);

                _postRepository.Save();

                return true;
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        Post IMetaWeblog.GetPost(string postid, string username, string password)
        {
            if (ValidateUser(username, password))
            {
                int id = int.Parse(postid);
                var post = _postRepository.FindById(id);
                return new Post
                {
                    title = post.Title,
                    categories = post.Categories.Select(c => c.Name).ToArray(),
                    dateCreated = post.PublishDate ?? DateTime.Now,
                    description = post.Content,
                    userid = post.Author.UserId.ToString(),
                    postid = post.PostId.ToString(),
                    wp_slug = post.Slug,
                    permalink = post.GetPermalink().PathAndQuery
                };
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        CategoryInfo[] IMetaWeblog.GetCategories(string blogid, string username, string password)
        {
            if (ValidateUser(username, password))
            {
                // ToList loads the categories before the Select, so Makelink runs in memory.
                var categories = _postRepository.FindCategories().ToList();

                var results = categories.Select(x => new CategoryInfo
                {
                    categoryid = x.CategoryId.ToString(),
                    description = x.Description,
                    title = x.Name,
                    htmlUrl = Makelink("Categories", string.Empty, x.Name).PathAndQuery,
                    rssUrl = Makelink("Categories", string.Empty, x.Name).PathAndQuery
                });

                return results.ToArray();
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        Post[] IMetaWeblog.GetRecentPosts(string blogid, string username, string password, int numberOfPosts)
        {
            if (ValidateUser(username, password))
            {
                // Posts with no PublishDate, i.e. never published, are left out.
                var posts = _postRepository.FindAll().Where(x => x.PublishDate != null);
                var user = FindByEmail(username);

                // Admins and Editors see every author's posts; other users see only posts whose
                // author's email equals their login.
                if (!user.IsInRole("Admin") && !user.IsInRole("Editor"))
                    posts = posts.Where(x => x.Author.Email == username);


                // ToList runs the filtered query, so the sorting and the Take below happen in
                // memory over every matching post.
                var selectedPosts = from post in posts.ToList()
                                    orderby post.PublishDate descending
                                    select post;

                // Take returns fewer posts when fewer exist, and none when numberOfPosts is zero
                // or negative.
                var list = selectedPosts.Take(numberOfPosts).ToList();

                var result = list.Select(x => new Post
                {
                    title = x.Title,
                    categories = x.Categories.Select(c => c.Name).ToArray(),
                    dateCreated = x.PublishDate ?? DateTime.Now,
                    description = x.Content,
                    userid = x.Author.UserId.ToString(),
                    postid = x.PostId.ToString(),
                    wp_slug = x.Slug,
                    permalink = x.GetPermalink().PathAndQuery
                });

                return result.ToArray();
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        MediaObjectInfo IMetaWeblog.NewMediaObject(string blogid, string username, string password, MediaObject mediaObject)
        {
            if (ValidateUser(username, password))
            {
                var mediaObjectInfo = new MediaObjectInfo();
                var name = mediaObject.name;
                // Slashes become backslashes and a WindowsLiveWriter folder prefix is removed,
                // then GetFileName keeps the last segment: "WindowsLiveWriter/post/img.png"
                // becomes "img.png".
                name = name.Replace(@"/", @"\").Replace(@"WindowsLiveWriter\", "");
                name = Path.GetFileName(name);

                FileInfo uniqueFile;
                // Images and other files go to separate directories and URL prefixes; the URL uses
                // the name of the file that GetUniqueFile returns, not the uploaded name.
                if (FileManager.IsImage(name))
                {
                    uniqueFile = FileManager.GetUniqueFile(FileManager.ImageDirectory, new FileInfo(name));
                    mediaObjectInfo.url = @"/Images/" + uniqueFile.Name;
                }
                else
                {
                    uniqueFile = FileManager.GetUniqueFile(FileManager.FileDirectory, new FileInfo(name));
                    mediaObjectInfo.url = @"/Files/" + uniqueFile.Name;
                }

                // File.WriteAllBytes creates the file, or overwrites one already at that path.
                File.WriteAllBytes(uniqueFile.FullName, mediaObject.bits);
                return mediaObjectInfo;
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        bool IMetaWeblog.DeletePost(string key, string postid, string username, string password, bool publish)
        {
            if (ValidateUser(username, password))
            {
                var id = int.Parse(postid);
                var post = _postRepository.FindById(id);
                // The permission check runs before Delete; Save then removes the post from the
                // database.
                if (!CanChangePost(FindByEmail(username), post))
                    throw new XmlRpcFaultException(0, Strings.Validation_PermissionDenied);
                _postRepository.Delete(post);
                _postRepository.Save();
                return true;
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        BlogInfo[] IMetaWeblog.GetUsersBlogs(string key, string username, string password)
        {
            if (ValidateUser(username, password))
            {
                // The site is reported as a single blog, with the site name as both its name and
                // its id.
                var blogInfos = new List<BlogInfo>
                                    {
                                        new BlogInfo
                                            {
                                                blogName = _settings.SiteName,
                                                blogid = _settings.SiteName,
                                                url = _settings.SiteUrl
                                            }
                                    };

                return blogInfos.ToArray();
            }

            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        UserInfo IMetaWeblog.GetUserInfo(string key, string username, string password)
        {
            if (ValidateUser(username, password))
            {
                var userInfo = new UserInfo();
                var user = FindByEmail(username);
                userInfo.email = user.Email;
                userInfo.firstname = user.FirstName;
                userInfo.lastname = user.LastName;
                // The email doubles as the nickname because it is the login name every endpoint
                // uses.
                userInfo.nickname = user.Email;
                // For a user with id 5 this gives the path /Account/Details/5.
                userInfo.url = Makelink("Account", "Details", user.UserId.ToString()).PathAndQuery;
                userInfo.userid = user.UserId.ToString();
                return userInfo;
            }
            throw new XmlRpcFaultException(0, "User is not valid!");
        }

        /// <summary>
        /// Admins and editors may change any post, other users only their own.
        /// </summary>
        private static bool CanChangePost(User user, Models.Post post)
        {
            // The role checks come first, so for Admins and Editors the post's AuthorId is never
            // read.
            return user.IsInRole("Admin") || user.IsInRole("Editor") || post.AuthorId == user.UserId;
        }

        private bool ValidateUser(String username, String password)
        {
            User user = FindByEmail(username);
            if (user == null)
                return false;

            // Subscribers are refused even with a correct password; the password itself is checked
            // by User.Validate.
            if (user.IsInRole("Subscriber"))
                return false;

            return user.Validate(password);
        }
    }
}
