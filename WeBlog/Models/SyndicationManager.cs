/*
 * Builds a syndication feed from one page of published posts, titled from the configured site
 * name, description and URL. It returns the feed inside an Atom or RSS action result, chosen by
 * FeedFormat.
 */
using System;
using System.ServiceModel.Syndication;
using System.Web.Mvc;
using WeBlog.Repositories;
using System.Linq;
using WeBlog.ActionResults;

namespace WeBlog.Models
{ 
    public class SyndicationManager
    {
        private readonly IPostRepository _postRepository;
        private readonly ISiteConfiguration _configuration;

        public SyndicationManager(IPostRepository postRepository, ISiteConfiguration configuration)
        {
            _postRepository = postRepository;
            _configuration = configuration;
        }

        public ActionResult GetFeedResult(int? page = 1)
        {
            var feed = new SyndicationFeed(_configuration.SiteName, _configuration.SiteDescription, new Uri(_configuration.SiteUrl));
            // Turns the 1-based page into a 0-based index, with null counting as 1. Page 3 with
            // PostsPerPage 10 skips 20 posts and takes the next 10.
            var currentPage = (page ?? 1) - 1;
            // ToList loads the page first, so the projection with GetPermalink runs in memory. A
            // post with no PublishDate is stamped with DateTime.Now.
            feed.Items = _postRepository.PublishedPosts().Skip(currentPage * _configuration.PostsPerPage)
                .Take(_configuration.PostsPerPage)
                .ToList()
                .Select(x => new SyndicationItem(
                                 x.Title,
                                 x.Content,
                                 UrlHelpers.GetPermalink(x),
                                 x.PostId.ToString(),
                                 x.PublishDate ?? DateTime.Now));

            // A case-insensitive match on "Atom" gives Atom output; any other value gives RSS.
            if (_configuration.FeedFormat.Equals("Atom", StringComparison.CurrentCultureIgnoreCase))
                return new AtomActionResult() {Feed = feed};
            return new RssActionResult() { Feed = feed };
        }
    }
}
