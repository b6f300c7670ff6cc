using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Linq;
using System.Text.RegularExpressions;

namespace WeBlog.Models
{
    /// <summary>
    /// Represents a blog post.
    /// </summary>
    public class Post : IModel
    {
        [Key]
        public int PostId { get; set; }

        #region Author

        [Required]
        public int AuthorId { get; set; }

        [ForeignKey("AuthorId")]
        public virtual User Author { get; set; }

        #endregion


        #region Post Data

        [Required, StringLength(255)]
        public string Title { get; set; }

        [StringLength(4000)]
        public string Description { get; set; }

        [Required, Column(TypeName = "ntext")]
        public string Content { get; set; }

        [Required]
        public bool AreCommentsEnabled { get; set; }

        public DateTime? PublishDate { get; set; }
        [Required]
        public DateTime LastModified { get; set; }

        [Required]
        public bool Featured { get; set; }
        [Required]
        public bool Published { get; set; }

        [StringLength(255)]
        public string Slug { get; set; }

        #endregion

        #region Navigation Properties
        public virtual ICollection<PostVisit> PostVisits { get; set; }
        public virtual ICollection<Tag> Tags { get; set; }
        public virtual ICollection<PostRating> PostRatings { get; set; }
        public virtual ICollection<Category> Categories { get; set; }
        public virtual ICollection<PostComment> PostComments { get; set; }
        #endregion

        /// <summary>
        /// Given the content of the post removes all HTML chars/tags
        /// (to make it plain text) and returns a summary of the specified length
        ///  (defaults to 200 chars)
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public string GetSummary(int length = 200)
        {
            var summary = string.Empty;

            // A non-blank Description is returned as is, with no trimming, truncation or quotes;
            // only text built from Content is shortened and quoted.
            if (!string.IsNullOrWhiteSpace(Description))
            {
                summary = Description;
            }
            else
            {
                // A null or empty Content becomes an empty string here, so the result is just two
                // quote marks.
                summary = StripHtml(Content);

                // Example: with length 200 and 250 plain-text chars, the first 200 are kept and "
                // ..." added, so with quotes the result is at most 206 chars.
                if (summary.Length > length)
                    summary = summary.Substring(0, length) + " ...";

                // Let's surround the description with quotes
                // (press and news sources do that SOO much :):
                summary = "\"" + summary.Trim() + "\"";
            }

            return summary;
        }

        /// <summary>
        /// Strips all HTML tags and markup using a regex.
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private string StripHtml(string html)
        {
            if (string.IsNullOrEmpty(html)) return string.Empty;

            // Only removes text between '<' and '>'; entities such as &amp; are kept, so the
            // length counted above includes them.
            return _regex.Replace(html, string.Empty);
        }

        Regex _regex = new Regex("<[^>]*>", RegexOptions.Compiled);

        /// <summary>
        /// Returns only the approved comments, ordered by date (oldest first).
        /// </summary>
        public IEnumerable<PostComment> ApprovedComments
        {
            get
            {
                // Filters the loaded PostComments collection in memory, not in the database; the
                // query is deferred and runs again on each enumeration.
                return (from x in PostComments
                        where (CommentStatuses)x.CommentStatus == CommentStatuses.Approved
                        orderby x.DateTime
                        select x);
            }
        }
    }
}
