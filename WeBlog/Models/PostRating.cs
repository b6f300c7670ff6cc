/*
 * Entity Framework entity for one rating of a post: the rated post's id, an optional link to a
 * user, when it was given, an IP address of up to 15 characters, and the rating value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Models
{
    public class PostRating : IModel
    {
        #region EF Database values

        [Key]
        public int PostRatingId { get; set; }

        [Required]
        public int PostId { get; set; }

        [ForeignKey("UserId")]
        public virtual User User { get; set; }
        public int? UserId { get; set; }

        [Required]
        public DateTime DateTime { get; set; }

        [StringLength(15)]
        public string IpAddress { get; set; }

        [Required]
        public float Rating { get; set; }

        #endregion
    }
}
