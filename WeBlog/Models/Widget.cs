/*
 * Holds one widget's placement and display settings; Column and Row may be null, and Settings is a
 * free-form string with no length limit set here.
 */
using System.ComponentModel.DataAnnotations;

namespace WeBlog.Models
{
    /// <summary>
    /// Represents a a specific page widget.
    /// </summary>
    public class Widget : IModel
    {
        [Key]
        public int WidgetId { get; set; }

        [StringLength(50)]
        public string Name { get; set; }

        public int? Column { get; set; }

        public int? Row { get; set; }


        #region Settings

        [StringLength(50)]
        public string Title { get; set; }

        public bool ShowTitle { get; set; }

        public string Settings { get; set; }

        #endregion
    }
}
