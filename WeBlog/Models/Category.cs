using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Models
{
    /// <summary>Represents a Category</summary>
    public class Category : IModel
    {
        /// <summary>Primary Key</summary>
        [Key]
        public int CategoryId { get; set; }

        /// <summary>Name of the Category</summary>
        [Required, StringLength(50)]
        public string Name { get; set; }

        /// <summary>Description of the category</summary>
        [StringLength(255)]
        public string Description { get; set; }

        /// <summary>Posts in this category (if any)</summary>
        public virtual ICollection<Post> Posts { get; set; }
    }
}
