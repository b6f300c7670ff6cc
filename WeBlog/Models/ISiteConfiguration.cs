/*
 * Contract for site-wide settings held as read-write properties, with Save and Refresh to persist
 * and reload them. SyndicationManager builds feeds from SiteName, SiteDescription, SiteUrl,
 * PostsPerPage and FeedFormat.
 */
namespace WeBlog.Models
{
    public interface ISiteConfiguration
    {
        string NoReplyEmailAddress { get; set; }
        bool AllowAnonymousRatings { get; set; }
        bool AllowAnonymousComments { get; set; }
        bool AllowOpenRegistration { get; set; }
        bool AreCommentsEnabled { get; set; }
        bool ModerateComments { get; set; }
        bool SocialNetworkingSupport { get; set; }
        /// <summary>
        /// Feed page size: SyndicationManager skips (page - 1) times this value and then takes this
        /// many posts.
        /// </summary>
        int PostsPerPage { get; set; }
        bool SendCommentEmail { get; set; }
        string SiteDescription { get; set; }
        string SiteName { get; set; }
        string SiteUrl { get; set; }
        string CommentEmailSubjectPrefix { get; set; }
        string SiteMetaKeywords { get; set; }
        string SiteMetaDescription { get; set; }
        bool TrackPostVisits { get; set; }
        string TrackingScript { get; set; }
        string DateFormat { get; set; }
        string Theme { get; set; }
        string FeedFormat { get; set; }
        int MinPasswordLength { get; set; }
        void Save();
        void Refresh();
    }
}
