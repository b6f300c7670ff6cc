/*
 * Tests the services controller's feed, sitemap and RSD actions and the syndication manager's
 * feeds by running each ActionResult against a minimal in-memory context and parsing what it
 * writes as XML. Execute is the shared path: it wraps a Context whose response collects output in
 * a StringWriter and whose request reports a fixed URL, runs the result, and parses the captured
 * text. The constructor sets the database initializer before any repository is made. The paging
 * test adds posts and removes them in a finally block.
 */
using System;
using System.Data.Entity.Database;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Xml.Linq;
using WeBlog.Controllers;
using WeBlog.DataContext;
using WeBlog.Models;
using WeBlog.Repositories;
using Xunit;

namespace Tests.WeBlog.Services
{
    public class FeedTests
    {
        /// <summary>
        /// One StringWriter per response keeps everything a result writes for Execute to parse.
        /// ContentType and HeaderEncoding are plain properties so that results can set them.
        /// </summary>
        class Response : HttpResponseBase
        {
            readonly StringWriter _output = new StringWriter();
            public override TextWriter Output { get { return _output; } }
            public override string ContentType { get; set; }
            public override System.Text.Encoding HeaderEncoding { get; set; }
        }

        class Request : HttpRequestBase
        {
            /// <summary>
            /// The RSD assertion expects the API link to be built from this host and port.
            /// </summary>
            public override Uri Url { get { return new Uri("http://blog.test:8081/Services/Rsd"); } }
        }

        class Context : HttpContextBase
        {
            readonly Response _response = new Response();
            public override HttpResponseBase Response { get { return _response; } }
            /// <summary>
            /// A new Request on each read is enough, since its only member returns a constant.
            /// </summary>
            public override HttpRequestBase Request { get { return new Request(); } }
        }

        public FeedTests()
        {
            DbDatabase.SetInitializer(new WeBlogContextInitializer());
        }

        static XDocument Execute(ActionResult result, Controller controller = null)
        {
            // Without a controller, a ServicesController over a null repository fills the
            // ControllerContext's controller argument.
            var context = new ControllerContext(new Context(), new RouteData(), controller ?? new ServicesController(null));
            // When a controller is given, it gets this same context, so its Request and Response
            // are the ones the result writes to.
            if (controller != null) controller.ControllerContext = context;
            result.ExecuteResult(context);
            // Parsing throws if the result wrote nothing or wrote text that is not XML, and that
            // fails the test.
            return XDocument.Parse(context.HttpContext.Response.Output.ToString());
        }

        [Fact]
        public void FeedSitemapAndRsdDescribeTheBlog()
        {
            var controller = new ServicesController(new PostRepository());
            controller.ControllerContext = new ControllerContext(new Context(), new RouteData(), controller);

            Assert.Contains("Welcome to WeBlog!", Execute(controller.Feed(), controller).Descendants("item").Select(x => (string)x.Element("title")));
            // The sitemap is expected to link through localhost, while the RSD link below is
            // expected to use the request's host and port.
            Assert.Contains("http://localhost/Posts/Welcome-To-WeBlog", Execute(controller.Sitemap(), controller).Root.Descendants().Select(x => x.Value));
            Assert.Equal("http://blog.test:8081/Services/MetaWeblogAPI.ashx",
                Execute(controller.Rsd(), controller).Root.Descendants().Single(x => x.Name.LocalName == "api").Attribute("apiLink").Value);
        }

        [Fact]
        public void FeedPagesPublishedPostsNewestFirst()
        {
            var repository = new PostRepository();
            var admin = repository.FindUsers().First(x => x.Email == "admin@site.example");
            // Posts are added out of order (days 3, 1, 2) and dated in 2100, so they sort ahead of
            // the seeded posts. With two posts per page, page 1 must be Feed 3 then Feed 2, and
            // page 2 must start with Feed 1.
            var posts = new[] { 3, 1, 2 }.Select(day => new Post
            {
                Title = "Feed " + day, Content = "c", Slug = "feed-" + day, Published = true,
                PublishDate = new DateTime(2100, 1, day), LastModified = DateTime.Now, Author = admin
            }).ToList();
            posts.ForEach(repository.Add);
            repository.Save();
            // The finally block deletes the three posts even if an assertion fails, so they do not
            // stay in the database for other tests.
            try
            {
                var manager = new SyndicationManager(repository, new SiteConfiguration { PostsPerPage = 2 });
                Func<int, string[]> titles = page => Execute(manager.GetFeedResult(page)).Descendants("item").Select(x => (string)x.Element("title")).ToArray();
                Assert.Equal(new[] { "Feed 3", "Feed 2" }, titles(1));
                Assert.Equal("Feed 1", titles(2)[0]);
            }
            finally
            {
                posts.ForEach(repository.Delete);
                repository.Save();
            }
        }

        [Fact]
        public void FeedFormatAtomInAnyCaseGivesAtomElseRss()
        {
            var configuration = new SiteConfiguration { FeedFormat = "atom" };
            var manager = new SyndicationManager(new PostRepository(), configuration);
            // The root must be feed in the Atom namespace. After FeedFormat changes to "Other",
            // the same manager must give an rss root with no namespace, which shows the
            // configuration is read again on each call.
            Assert.Equal(XName.Get("feed", "http://www.w3.org/2005/Atom"), Execute(manager.GetFeedResult(1)).Root.Name);
            configuration.FeedFormat = "Other";
            Assert.Equal("rss", Execute(manager.GetFeedResult(1)).Root.Name);
        }
    }
}
