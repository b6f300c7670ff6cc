/*
 * Carries one column number, its widget ids in row order and the widget names offered for adding,
 * as filled by WidgetController.Bar.
 */
namespace WeBlog.Models
{
    using System.Collections.Generic;
    using Widgets;
    using System.Web.Mvc;

    public class WidgetBarModel
    {
        public int Column { get; set; }

        public IEnumerable<int> WidgetIds { get; set; }

        public IEnumerable<SelectListItem> RegisteredWidgets { get; set; }
    }
}
