/*
 * Builds a sitemap with one url entry for each post that PublishedPosts returns and streams it as
 * XML into the response when MVC runs the result. Each entry holds the post's absolute permalink,
 * built from "Posts/" plus its slug, and its last-modified date in yyyy-MM-dd form. The repository
 * is read only while the result runs, so the list shows the posts as they are when the response is
 * written.
 */
using System.Linq;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Linq;
using WeBlog.Repositories;

namespace WeBlog.ActionResults
{
    /// <summary>
    /// Writes a sitemap (sitemaps.org 0.9) of the published posts' permalinks.
    /// </summary>
    public class SitemapActionResult : ActionResult
    {
        private readonly IPostRepository _postRepository;

        public SitemapActionResult(IPostRepository postRepository)
        {
            _postRepository = postRepository;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            var ns = (XNamespace)"http://www.sitemaps.org/schemas/sitemap/0.9";
            var xml = new XDocument(new XElement(ns + "urlset",
                _postRepository.PublishedPosts().ToList().Select(x => new XElement(ns + "url",
                    new XElement(ns + "loc", UrlHelpers.GetPermalink(x).ToString()),
                    new XElement(ns + "lastmod", x.LastModified.ToString("yyyy-MM-dd"))))));

            context.HttpContext.Response.ContentType = "text/xml";
            using (XmlWriter writer = XmlWriter.Create(context.HttpContext.Response.Output))
            {
                xml.WriteTo(writer);
            }
        }
    }
}
