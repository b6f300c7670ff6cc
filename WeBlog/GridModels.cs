/*
 * Provides grid options and an IQueryable extension that sorts by a named column and then cuts out
 * one page.
 */
using System.Linq;
using System.Web;
using MvcContrib.Pagination;
using MvcContrib.Sorting;
using WeBlog.Models;
using WeBlog.Repositories;

namespace WeBlog
{
    public static class PagingSortingExtensions
    {
        /// <summary>
        /// Sorting comes before paging so each page is a consistent slice. A null Page or PageSize
        /// falls back to 1 or 10; for example, Page null with PageSize 25 gives the first 25 rows.
        /// </summary>
        public static IPagination<T> SortAndPage<T>(this IQueryable<T> superset, GridOptions options)
        {
            superset = superset.OrderBy(options.SortColumn, options.SortDirection);
            return superset.AsPagination(options.Page ?? 1, options.PageSize ?? 10);
        }
    }

    public class GridOptions
    {
        public int? Page { get; set; }
        public int? PageSize { get; set; }
        public string SortColumn { get; set; }
        public SortDirection SortDirection { get; set; }

        public GridOptions()
        {
        }

        public GridOptions(string name, int page = 1, int pageSize = 10, SortDirection sortDirection = SortDirection.Ascending)
        {
            SortColumn = name;
            Page = page;
            PageSize = pageSize;
            SortDirection = sortDirection;
        }
    }
}
