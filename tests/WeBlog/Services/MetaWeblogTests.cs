/*
 * Tests the XML-RPC blogging API in two ways. Call builds a methodCall body, runs it through the
 * MetaWeblog handler on a real HttpContext backed by PostRequest, and parses the written response;
 * the other tests call IMetaWeblog methods directly on a MetaWeblog built with a repository and a
 * configuration. PostRequest presents a UTF-8 body as a preloaded POST with a text/xml type and a
 * matching length. The constructor sets the database initializer, and the tests add users and
 * posts to that database.
 */
using System;
using System.Data.Entity.Database;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using WeBlog.DataContext;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Services.MetaWeblog;
using Xunit;

namespace Tests.WeBlog.Services
{
    public class MetaWeblogTests
    {
        class PostRequest : SimpleWorkerRequest
        {
            readonly byte[] _body;

            /// <summary>
            /// The base arguments give the virtual root "/", the test base directory as the
            /// physical path, the handler page, an empty query and the writer that receives the
            /// response.
            /// </summary>
            public PostRequest(string body, TextWriter output)
                : base("/", AppDomain.CurrentDomain.BaseDirectory, "Services/MetaWeblogAPI.ashx", "", output)
            {
                // The body is encoded once so that the length header and the preloaded body agree
                // in bytes; for non-ASCII text the byte count is larger than the character count.
                _body = Encoding.UTF8.GetBytes(body);
            }

            public override string GetHttpVerbName() { return "POST"; }
            public override byte[] GetPreloadedEntityBody() { return _body; }
            /// <summary>
            /// Marking the whole body as preloaded lets the runtime take it from
            /// GetPreloadedEntityBody alone.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                // Content length and content type come from the body, and every other header falls
                // back to the SimpleWorkerRequest answer.
                return index == HeaderContentLength ? _body.Length.ToString() : index == HeaderContentType ? "text/xml" : base.GetKnownRequestHeader(index);
            }
        }

        public MetaWeblogTests()
        {
            DbDatabase.SetInitializer(new WeBlogContextInitializer());
        }

        /// <summary>
        /// Wraps a value as an XML-RPC string without escaping, so a value must contain no markup
        /// characters; S("1") gives &lt;string&gt;1&lt;/string&gt;.
        /// </summary>
        static string S(string value) { return "<string>" + value + "</string>"; }

        /// <summary>Posts a methodCall through the handler, as MetaWeblogAPI.ashx does, and gives the answer.</summary>
        static XDocument Call(string method, params string[] values)
        {
            // Each value is inserted as raw XML inside <value>, so callers pass typed fragments
            // such as S(...), a struct or <boolean>1</boolean>. The method name is not escaped
            // either.
            var body = "<?xml version=\"1.0\"?><methodCall><methodName>" + method + "</methodName><params>"
                + string.Concat(values.Select(v => "<param><value>" + v + "</value></param>")) + "</params></methodCall>";
            var output = new StringWriter();
            var context = new HttpContext(new PostRequest(body, output));
            // Current is set for the handler's call and cleared in finally, even when the handler
            // throws, so no later code sees this request.
            HttpContext.Current = context;
            try
            {
                new MetaWeblog().ProcessRequest(context);
                // Flush pushes the buffered response out to the StringWriter before it is parsed.
                context.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }
            return XDocument.Parse(output.ToString());
        }

        [Fact]
        public void NewPostThroughTheHandlerStoresCategoriesAndTags()
        {
            // The parameters are the blog id, user, password, post struct and publish flag. Title
            // and mt_keywords are bare values, which XML-RPC reads as strings. Categories is a
            // one-name array, and the keyword list is expected to be split at the comma into two
            // tags.
            var answer = Call("metaWeblog.newPost", S("1"), S("admin@site.example"), S("admin"),
                "<struct><member><name>title</name><value>Remote post</value></member>"
                + "<member><name>description</name><value><string>Sent by XML-RPC</string></value></member>"
                + "<member><name>categories</name><value><array><data><value>Web Development</value></data></array></value></member>"
                + "<member><name>mt_keywords</name><value>remote, xmlrpc</value></member></struct>",
                "<boolean>1</boolean>");

            var repository = new PostRepository();
            // The answer's single string is the new post's id.
            var post = repository.FindById(int.Parse(answer.Descendants("string").Single().Value));
            Assert.Equal("Sent by XML-RPC", post.Content);
            Assert.Equal(new[] { "Web Development" }, post.Categories.Select(x => x.Name));
            // Tag names are sorted before comparing, so the assertion does not depend on their
            // stored order.
            Assert.Equal(new[] { "remote", "xmlrpc" }, post.Tags.Select(x => x.Name).OrderBy(x => x));
            repository.Delete(post);
            repository.Save();
        }

        [Fact]
        public void WrongPasswordOrSubscriberIsRefused()
        {
            var users = new UserRepository();
            users.Add(new User { FirstName = "Sub", LastName = "Scriber", Email = "subscriber@feeds.test", Password = "secret", Activated = true, RoleFlag = RoleValues.Subscriber });
            users.Save();

            Func<string, string, string> fault = (user, password) =>
                FaultString(Call("blogger.getUsersBlogs", S(""), S(user), S(password)));
            Assert.Null(fault("admin@site.example", "admin"));
            Assert.Equal("User is not valid!", fault("admin@site.example", "wrong"));
            Assert.Equal("User is not valid!", fault("subscriber@feeds.test", "secret"));
        }

        static string FaultString(XDocument answer)
        {
            // Finds the faultString member under a fault element at the response root.
            // SingleOrDefault gives null for a successful answer and throws if two faultString
            // members are present.
            return answer.Root.Elements("fault").Descendants("member")
                .Where(x => (string)x.Element("name") == "faultString").Select(x => x.Element("value").Value).SingleOrDefault();
        }

        [Fact]
        public void AnAuthorsRecentPostsAreTheirOwn()
        {
            var users = new UserRepository();
            var author = new User { FirstName = "Au", LastName = "Thor", Email = "author@feeds.test", Password = "pw", Activated = true, RoleFlag = RoleValues.Author };
            users.Add(author);
            users.Save();
            var repository = new PostRepository();
            var post = new global::WeBlog.Models.Post { Title = "Own post", Content = "c", Slug = "own-post", Published = true, PublishDate = DateTime.Now, LastModified = DateTime.Now, Author = author };
            repository.Add(post);
            repository.Save();

            IMetaWeblog api = new MetaWeblog(repository, new SiteConfiguration());
            // The new author must see only their own post, while the admin's list must still
            // include the seeded welcome post.
            Assert.Equal(new[] { "Own post" }, api.GetRecentPosts("1", "author@feeds.test", "pw", 10).Select(x => x.title));
            Assert.Contains("Welcome to WeBlog!", api.GetRecentPosts("1", "admin@site.example", "admin", 10).Select(x => x.title));
        }

        [Fact]
        public void AnAuthorChangesNoOthersPostAndAnEditorsEditKeepsAuthorAndDateAndMakesASlug()
        {
            var users = new UserRepository();
            users.Add(new User { FirstName = "Other", LastName = "Author", Email = "other@feeds.test", Password = "pw", Activated = true, RoleFlag = RoleValues.Author });
            users.Add(new User { FirstName = "Ed", LastName = "Itor", Email = "editor@feeds.test", Password = "pw", Activated = true, RoleFlag = RoleValues.Editor });
            users.Save();
            var admin = users.FindByEmail("admin@site.example");
            // Set three days back so the assertion below can tell a kept publish date from one
            // reset to now.
            var published = DateTime.Now.AddDays(-3);
            var repository = new PostRepository();
            var post = new global::WeBlog.Models.Post { Title = "Admins post", Content = "c", Slug = "admins-post", Published = true, PublishDate = published, LastModified = published, AuthorId = admin.UserId };
            repository.Add(post);
            repository.Save();
            var id = post.PostId.ToString();
            // An empty category array and empty keywords mean the edit carries no categories or
            // tags.
            var edit = new global::WeBlog.Services.MetaWeblog.Post { title = "Edited by the editor", description = "new", categories = new string[0], mt_keywords = "" };

            IMetaWeblog api = new MetaWeblog(new PostRepository(), new SiteConfiguration());
            // Another author's update and delete must both raise an XML-RPC fault, and the post
            // must still exist afterwards.
            Assert.Throws<CookComputing.XmlRpc.XmlRpcFaultException>(() => api.UpdatePost(id, "other@feeds.test", "pw", edit, true));
            Assert.Throws<CookComputing.XmlRpc.XmlRpcFaultException>(() => api.DeletePost("", id, "other@feeds.test", "pw", true));
            Assert.NotNull(new PostRepository().FindById(post.PostId));

            // An editor's update must return true. The stored post must keep its author and
            // publish date, and its slug must be derived from the new title by
            // RemoveIllegalCharacters.
            Assert.True(((IMetaWeblog)new MetaWeblog(new PostRepository(), new SiteConfiguration())).UpdatePost(id, "editor@feeds.test", "pw", edit, true));
            var stored = new PostRepository().FindById(post.PostId);
            Assert.Equal("Edited by the editor", stored.Title);
            Assert.Equal(admin.UserId, stored.AuthorId);
            Assert.Equal(published, stored.PublishDate);
            Assert.Equal(global::WeBlog.Utils.RemoveIllegalCharacters("Edited by the editor"), stored.Slug);
        }
    }
}
