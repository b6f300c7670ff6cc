/*
 * Holds one page of items that have already been fetched, along with paging numbers the caller
 * supplies, and works out the page count, item range and navigation flags from them. Nothing is
 * queried here. The list should hold only the current page, while TotalItems counts the whole set.
 * With the parameterless constructor, ResultItems stays null until it is set.
 */
using System;
using System.Collections.Generic;
using MvcContrib.Pagination;

namespace MvcContrib.SubSonic.Pagination
{
    public class ListPagination<T> : IPagination<T>
    {
        private int _pageNumber;
        private int _pageSize;
        private int _totalItems;
        /// <summary>
        /// Holds only the current page's items. LastItem uses its Count, so it must be the page
        /// that PageNumber and PageSize describe.
        /// </summary>
        private IList<T> _resultItems;

        // Parameterless constructor
        public ListPagination()
        {
        }
        // Full constructor
        public ListPagination(IList<T> items, int pageSize, int pageNumber, int totalItems)
        {
            _totalItems = totalItems;
            _pageSize = pageSize;
            _pageNumber = pageNumber;
            _resultItems = items;
        }

        public IList<T> ResultItems
        {
            get { return _resultItems; }
            set { _resultItems = value; }
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Throws if ResultItems was never set, as after the parameterless constructor.
            foreach (T item in _resultItems)
                yield return item;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }


        public int PageNumber
        {
            get { return _pageNumber; }
            set { _pageNumber = value; }
        }

        // Determines the page size
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
        public int TotalItems
        {
            get { return _totalItems; }
            set { _totalItems = value; }
        }

        // Calculates the TotalPages property
        public int TotalPages
        {
            // Rounds up so a partial last page still counts: 45 items at 10 per page gives 4.5,
            // which becomes 5.
            get { return (int)Math.Ceiling((double)TotalItems / PageSize); }
        }
        // Calculates the FirstItem property
        public int FirstItem
        {
            // Comes from the page numbers alone, not from the list; page 3 with size 10 gives 21.
            get { return ((PageNumber - 1) * PageSize) + 1; }
        }
        // Calculates the LastItem property
        public int LastItem
        {
            // Uses the real number of items held, so a short last page ends early: 5 items on page
            // 3 of size 10 gives 21 + 5 - 1 = 25.
            get { return FirstItem + _resultItems.Count - 1; }
        }

        public bool HasPreviousPage
        {
            get { return (PageNumber > 1); }
        }

        public bool HasNextPage
        {
            // False on the last page and on any page number past it.
            get { return (PageNumber < TotalPages); }
        }

    }
}
