/*
 * Exposes machine-readable endpoints: a sitemap built from the post repository, a paged feed
 * produced by SyndicationManager with the application configuration, and an RSD document that
 * advertises the MetaWeblog API. Each action returns a custom ActionResult rather than a view.
 */
using System;
using System.Web.Mvc;
using System.Xml.Linq;
using WeBlog.ActionResults;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;

namespace WeBlog.Controllers
{
    public class ServicesController : ApplicationController
    {
        private readonly IPostRepository _postRepository;

        public ServicesController(IPostRepository postRepository)
        {
            _postRepository = postRepository;
        }

        public ActionResult Sitemap()
        {
            return new SitemapActionResult(_postRepository);
        }

        /// <summary>
        /// page defaults to 1, and the nullable value is passed unchanged to GetFeedResult.
        /// </summary>
        public ActionResult Feed(int? page = 1)
        {
            var manager = new SyndicationManager(_postRepository, Application.Configuration);
            return manager.GetFeedResult(page);
        }

        public ActionResult Rsd()
        {
            var uri = ControllerContext.HttpContext.Request.Url;
            // Both URIs reuse the scheme, host and port of the current request, so the document
            // points at whatever address the client used; for example, a request on port 8080
            // yields links on port 8080. The API path is the handler that RegisterRoutes leaves
            // out of routing.
            var homePageUri = new UriBuilder(uri.Scheme, uri.Host, uri.Port);
            var apiUri = new UriBuilder(uri.Scheme, uri.Host, uri.Port, "Services/MetaWeblogAPI.ashx");
            var ns = (XNamespace)"http://archipelago.phrasewise.com/rsd";
            var xml = new XDocument(
                new XElement(ns + "rsd", new XAttribute("version", "1.0"),
                    new XElement(ns + "service",
                        new XElement(ns + "engineName", "WeBlog"),
                        new XElement(ns + "engineLink", "http://blog-engine.example/"),
                        new XElement(ns + "homePageLink", homePageUri.Uri.ToString()),
                        new XElement(ns + "apis",
                            new XElement(ns + "api",
                                new XAttribute("name", "MetaWeblog"),
                                new XAttribute("preferred", "true"),
                                new XAttribute("apiLink", apiUri.Uri.ToString()),
                                new XAttribute("blogID", "1")
                            )
                        )
                    )
                )
            );
            return new XmlActionResult { Xml = xml };
        }
    }
}
