using System;
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Models
{
    /// <summary>Tracks visits to a post</summary>
    public class PostVisit : IModel
    {
        /// <summary>Primary Key</summary>
        [Key]
        public int PostVisitId { get; set; }

        /// <summary>The visitor's ID</summary>
        [Required]
        public int? VisitorId { get; set; }

        /// <summary>The visitor</summary>
        public virtual User Visitor { get; set; }

        /// <summary>Date/Time of visit</summary>
        [Required]
        public DateTime DateTime { get; set; }

        /// <summary>Visitor's IP Address</summary>
        [StringLength(15)]
        public string IpAddress { get; set; }
    }
}
