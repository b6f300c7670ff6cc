/*
 * An entity for one comment on a post. Its data annotations set the validation rules and column
 * sizes: email is required and capped at 255 characters, content is required and stored as ntext,
 * and the IP address is limited to 15 characters.
 */
using WeBlog.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Models
{
    public class PostComment : IModel
    {
        [Key]
        public int PostCommentId { get; set; }

        [Required]
        public int PostId { get; set; }
        public virtual Post Post { get; set; }
        /// <summary>
        /// Nullable, so a comment can be stored without any user id.
        /// </summary>
        public int? UserId { get; set; }

        [DataType(DataType.EmailAddress)]
        [EmailRegex]
        [StringLength(255)]
        [Required]
        public string Email { get; set; }

        [StringLength(255)]
        public string Author { get; set; }

        [DataType(DataType.Url)]
        [UrlRegex]
        [StringLength(255)]
        public string Website { get; set; }

        [Required]
        [Column(TypeName = "ntext")]
        public string Content { get; set; }

        [Required]
        public DateTime DateTime { get; set; }

        [StringLength(15)]
        public string IpAddress { get; set; }
        
        public CommentStatus CommentStatus  { get; set; }
    }
}
