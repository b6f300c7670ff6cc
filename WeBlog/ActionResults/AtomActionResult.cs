using System;
using System.Web.Mvc;
using System.Web;
using System.Xml;
using System.ServiceModel.Syndication;

namespace WeBlog.ActionResults
{
    /// <summary>
    /// Wrapper class for transforming System.ServiceModel.Syndication.SyndicationFeed 
    /// into an Atom feed (The .NET Framework uses RSS by default).
    /// </summary>
    public class AtomActionResult : ActionResult
    {
        /// <summary>
        /// System.ServiceModel.Syndication.SyndicationFeed to format as Atom.
        /// </summary>
        public SyndicationFeed Feed { get; set; }

        /// <summary>
        /// Executes the result, i.e. returns it as the Http response.
        /// </summary>
        /// <param name="context"></param>
        public override void ExecuteResult(ControllerContext context)
        {
            // Tell the browser that the output is Atom:
            context.HttpContext.Response.ContentType = "application/atom+xml";

            // Convert the feed to Atom:
            var formatter = new Atom10FeedFormatter(Feed);
           
            // And pass it on to the web response so that it can render it:
            using (XmlWriter writer = XmlWriter.Create(context.HttpContext.Response.Output))
            {
                formatter.WriteTo(writer);
            }
        }
    }
}
