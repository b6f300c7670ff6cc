// Stand-in for MvcContrib's MvcContrib.UI.Grid.GridSortOptions.
using MvcContrib.Sorting;

namespace MvcContrib.UI.Grid
{
    public class GridSortOptions
    {
        public string Column { get; set; }
        public SortDirection Direction { get; set; }
    }
}
