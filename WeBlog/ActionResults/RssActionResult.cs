/*
 * Sends a SyndicationFeed to the browser as RSS 2.0. It sets the content type, wraps the feed in
 * an Rss20FeedFormatter and streams it through an XmlWriter over the response output.
 */
using System.ServiceModel.Syndication;
using System.Web.Mvc;
using System.Xml;

namespace WeBlog.ActionResults
{
    public class RssActionResult : ActionResult
    {
        public SyndicationFeed Feed { get; set; }

        public override void ExecuteResult(ControllerContext context)
        {
            context.HttpContext.Response.ContentType = "application/rss+xml";
            Rss20FeedFormatter formatter = new Rss20FeedFormatter(this.Feed);

            // Disposing the writer flushes the XML into the response before the method returns.
            using (XmlWriter writer = XmlWriter.Create(context.HttpContext.Response.Output))
            {
                formatter.WriteTo(writer);
            }
        }
    }
}
