// Stand-in for MvcContrib's MvcContrib.Sorting.SortDirection.
namespace MvcContrib.Sorting
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
