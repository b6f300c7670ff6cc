using System.Collections.Generic;

namespace MvcContrib.SubSonic.Pagination
{
    public partial class SubSonicQueryPagination<T>
    {
        /// <summary>
        /// Reads the requested page of the query, the Query counterpart of
        /// SubSonicSqlQueryPagination's Paged call.
        /// </summary>
        private IList<T> ExecuteQuery()
        {
            PagedQuery.PageIndex = PageNumber;
            PagedQuery.PageSize = PageSize;
            _queryResults = new List<T>(PagedQuery.ExecuteTypedList<T>());
            return _queryResults;
        }
    }
}
