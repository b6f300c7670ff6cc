/*
 * Data for rendering one widget: id, title, content, the view and its data, and an editable flag.
 */
namespace WeBlog.Models
{
    public class WidgetViewModel
    {
        #region properties
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string ViewName { get; set; }
        public object ViewData { get; set; }
        public bool IsEditable { get; set; }
        #endregion
    }
}
