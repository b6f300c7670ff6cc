// Stands in for MvcContrib's MvcContrib.Pagination.PaginationExtensions and LazyPagination<T>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MvcContrib.Pagination
{
    public static class PaginationExtensions
    {
        public static IPagination<T> AsPagination<T>(this IQueryable<T> source, int pageNumber, int pageSize)
        {
            if (pageNumber < 1)
            {
                throw new ArgumentOutOfRangeException("pageNumber", "The page number should be greater than or equal to 1.");
            }
            return new LazyPagination<T>(source, pageNumber, pageSize);
        }
    }

    /// <summary>
    /// Pages an IQueryable; the count and the page are read once, on first use.
    /// </summary>
    public class LazyPagination<T> : IPagination<T>
    {
        private readonly IQueryable<T> _query;
        private IList<T> _results;
        private int _totalItems;

        public LazyPagination(IQueryable<T> query, int pageNumber, int pageSize)
        {
            _query = query;
            PageNumber = pageNumber;
            PageSize = pageSize;
        }

        public int PageNumber { get; private set; }
        public int PageSize { get; private set; }
        public int TotalItems { get { Load(); return _totalItems; } }
        public int TotalPages { get { return (int)Math.Ceiling((double)TotalItems / PageSize); } }
        public int FirstItem { get { return (PageNumber - 1) * PageSize + 1; } }
        public int LastItem { get { Load(); return FirstItem + _results.Count - 1; } }
        public bool HasPreviousPage { get { return PageNumber > 1; } }
        public bool HasNextPage { get { return PageNumber < TotalPages; } }

        private void Load()
        {
            if (_results != null) return;
            _totalItems = _query.Count();
            _results = _query.Skip((PageNumber - 1) * PageSize).Take(PageSize).ToList();
        }

        public IEnumerator<T> GetEnumerator()
        {
            Load();
            return _results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
