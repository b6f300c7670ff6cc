/*
 * Applies the same lazy, load-once pattern to a SqlQuery. On first access it takes the total from
 * GetRecordCount, then fetches only the requested page via Paged(PageNumber, PageSize) into a
 * List<T>. Enumeration, TotalItems and FirstItem trigger the load; page number and size are fixed
 * at construction.
 */
using System;
using System.Collections.Generic;
using MvcContrib.Pagination;
using SubSonic;

namespace MvcContrib.SubSonic.Pagination
{
    public class SubSonicSqlQueryPagination<T> : ActiveRecord<T>, IPagination<T> where T : ActiveRecord<T>, new()
    {
        private IList<T> _queryResults;
        private object syncLock = new object();

        public SubSonicSqlQueryPagination(SqlQuery sourceQuery, int pageNumber, int pageSize)
        {
            PageNumber = pageNumber;
            PageSize = pageSize;
            PagedQuery = sourceQuery;
        }
        private SqlQuery pagedQuery;
        public    SqlQuery PagedQuery
        {
            get { return pagedQuery; }
            set { pagedQuery = value; }
        }
        int totalItems;
        private void TryExecuteQuery()
        {
            if (_queryResults == null)
            {
                // Double-checked: only the first thread through runs the query, and later callers
                // skip the lock once _queryResults is set.
                lock (syncLock)
                {
                    if (_queryResults == null)
                    {
                        //Get all records count
                        totalItems = PagedQuery.GetRecordCount();
                        // The count is stored first, so a non-null _queryResults also means
                        // totalItems is valid.
                        _queryResults = ExecuteQuery();
                    }
                }
            }
        }
        private IList<T> ExecuteQuery()
        {
            // Assigns _queryResults itself as well as returning it. TryExecuteQuery then stores
            // the same list again, which is harmless.
            _queryResults = new List<T>(PagedQuery.Paged(PageNumber, PageSize).ExecuteTypedList<T>());
            return _queryResults;
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            TryExecuteQuery();
            foreach (T item in _queryResults)
                yield return item;
        }
        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        int pageNumber;
        public int PageNumber
        {
            get { return pageNumber; }
            private set { pageNumber = value; }
        }

        // Determines the page size
        int pageSize;
        public int PageSize
        {
            get { return pageSize; }
            private set { pageSize = value; }
        }
        public virtual int TotalItems
        {
            get
            {
                TryExecuteQuery();
                return totalItems;
            }
        }
        // Calculates the TotalPages property
        public virtual int TotalPages
        {
            // For example, 45 records at 20 per page gives ceiling(2.25) = 3.
            get { return (int)Math.Ceiling((double)TotalItems / PageSize); }
        }
        // Calculates the FirstItem property
        public virtual int FirstItem
        {
            get {
                TryExecuteQuery();
             
                // The load is triggered here so LastItem, which calls FirstItem first, can safely
                // read _queryResults.Count.
                return ((PageNumber - 1) * PageSize) + 1; 
            }
        }
        // Calculates the LastItem property
        public virtual int LastItem
        {
            // With 8 records on page 3 of size 20, gives 41 + 8 - 1 = 48.
            get { return FirstItem + _queryResults.Count - 1; }
        }

        public virtual bool HasPreviousPage
        {
            get { return (PageNumber > 1); }
        }

        public virtual bool HasNextPage
        {
            // Triggers the query through TotalPages; HasPreviousPage does not.
            get { return (PageNumber < TotalPages); }
        }

    }
}
