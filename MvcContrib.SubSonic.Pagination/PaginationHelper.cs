/*
 * Wraps a page of items the caller has already fetched in a ListPagination. It rejects page
 * numbers below 1 and uses 10 items per page when no size is given.
 */
using System;
using System.Collections.Generic;
using MvcContrib.Pagination;

namespace MvcContrib.SubSonic.Pagination
{
    public class PaginationHelper
    {
        public const int DEFAULT_PAGE_SIZE = 10;
        public static IPagination<T> AsPagination<T>(IList<T> source, int pageNumber, int totalItems)
        {
            return AsPagination<T>(source,pageNumber, DEFAULT_PAGE_SIZE, totalItems);
        }

        public static IPagination<T> AsPagination<T>(IList<T> source, int pageNumber, int pageSize, int totalItems)
        {
            // Only the page number is checked; pageSize and totalItems pass through unchanged.
            if (pageNumber < 1)
            {
                throw new ArgumentOutOfRangeException("pageNumber", "Page Number should be greater than 0.");
            }
            return new ListPagination<T>(source, pageSize, pageNumber, totalItems);
        }
    }
}
