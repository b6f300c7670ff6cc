/*
 * Describes a stored page: data annotations set its key, length limits and required fields, map
 * Content to an ntext column, and tie AuthorId to the Author user through a foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace WeBlog.Models
{
    /// <summary>
    /// Represents a single page.
    /// </summary>
    public class Page : IModel
    {
        [Key]
        public int PageId { get; set; }

        /// <summary>
        /// Nullable, so a page can exist without a parent.
        /// </summary>
        public int? ParentId { get; set; }

        #region Author

        public int AuthorId { get; set; }

        [ForeignKey("AuthorId")]
        public virtual User Author { get; set; }

        #endregion

        #region Data

        [Required, StringLength(255)]
        public string Title { get; set; }

        [StringLength(4000)]
        public string Description { get; set; }

        [Required, Column(TypeName = "ntext")]
        public string Content { get; set; }

        [StringLength(255)]
        public string Slug { get; set; }

        /// <summary>
        /// PublishDate may stay null, while Published and LastModified must always carry a value.
        /// </summary>
        public DateTime? PublishDate { get; set; }
        [Required]
        public bool Published { get; set; }
        [Required]
        public DateTime LastModified { get; set; }
        #endregion
    }
}
