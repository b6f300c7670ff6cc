// Stands in for MvcContrib's MvcContrib.Pagination.IPagination and IPagination<T>.
using System.Collections;
using System.Collections.Generic;

namespace MvcContrib.Pagination
{
    /// <summary>
    /// A page of a larger set and the figures that describe its place in it.
    /// </summary>
    public interface IPagination : IEnumerable
    {
        int PageNumber { get; }
        int PageSize { get; }
        int TotalItems { get; }
        int TotalPages { get; }
        int FirstItem { get; }
        int LastItem { get; }
        bool HasPreviousPage { get; }
        bool HasNextPage { get; }
    }

    public interface IPagination<T> : IPagination, IEnumerable<T>
    {
    }
}
