/*
 * Extension methods that turn a SubSonic Query or SqlQuery into a paged result that is loaded
 * lazily. Each overload checks the page number and then hands the query to the matching pagination
 * class, which runs nothing until its items or totals are read. Overloads without a page size use
 * 20.
 */
using System;
using MvcContrib.Pagination;
using SubSonic;

namespace MvcContrib.SubSonic.Pagination
{
    public static class SubSonicPaginationHelper
    {
        public const int DEFAULT_PAGE_SIZE = 20;

        public static IPagination<T> AsPagination<T>(this Query source, int pageNumber)
            where T : ActiveRecord<T>, new()
        {
            return AsPagination<T>(source, pageNumber, DEFAULT_PAGE_SIZE);
        }

        public static IPagination<T> AsPagination<T>(this Query source, int pageNumber, int pageSize)
            where T : ActiveRecord<T>, new()
        {
            // Only the page number is validated; a zero or negative pageSize is passed on as
            // given.
            if (pageNumber < 1)
            {
                throw new ArgumentOutOfRangeException("pageNumber", "Page Number should be greater than 0.");
            }

           // No database work happens yet; the count and the page fetch run the first time the
           // result is enumerated or its totals are read.
           return new SubSonicQueryPagination<T>(source, pageNumber, pageSize);
        }
        public static IPagination<T> AsPagination<T>(this SqlQuery source, int pageNumber)
            where T :ActiveRecord<T>,new ()
        {
            return AsPagination<T>(source, pageNumber, DEFAULT_PAGE_SIZE);
        }

        public static IPagination<T> AsPagination<T>(this SqlQuery source,int pageNumber,int pageSize)
            where T : ActiveRecord<T>, new()
        {
            if (pageNumber < 1)
            {
                throw new ArgumentOutOfRangeException("pageNumber", "Page Number should be greater than 0.");
            }

            // Same check and deferral as the Query overload. Paging is then done through
            // SqlQuery.Paged inside the created object.
            return new SubSonicSqlQueryPagination<T>(source, pageNumber, pageSize);
        }


    }
}
