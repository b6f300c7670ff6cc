/*
 * Defers a SubSonic Query until the page is first needed, then caches the total row count and the
 * current page's records together. Enumeration, TotalItems and FirstItem each call
 * TryExecuteQuery, which loads both values once; later reads reuse them. Page number and size are
 * fixed at construction because their setters are private.
 */
using System;
using System.Collections.Generic;
using MvcContrib.Pagination;
using SubSonic;

namespace MvcContrib.SubSonic.Pagination
{
    public partial class SubSonicQueryPagination<T> : ActiveRecord<T>, IPagination<T> where T : ActiveRecord<T>, new()
    {
        private IList<T> _queryResults;
        private Query pageQuery;
        private int pageNumber;
        private int pageSize;
        private int totalItems;
        /// <summary>
        /// Guards the one-time load so concurrent readers do not run the count and fetch twice.
        /// </summary>
        private object syncLock = new object();

        public SubSonicQueryPagination(Query sourceQuery, int pageNumber, int pageSize)
        {
            PageNumber = pageNumber;
            PageSize = pageSize;
            PagedQuery = sourceQuery;
        }

        public Query PagedQuery
        {
            get
            {
                return pageQuery;
            }
            set
            {
                pageQuery = value;
            }
        }

        private void TryExecuteQuery()
        {
            // The outer null check skips the lock once results are loaded. The inner check stops a
            // thread that waited on the lock from running the query again.
            if (_queryResults == null)
            {
                lock (syncLock)
                {
                    if (_queryResults == null)
                    {
                        //Get all records count
                        totalItems = PagedQuery.GetCount(PagedQuery.Schema.PrimaryKey.ColumnName);
                         // totalItems is assigned before _queryResults, so a non-null result list
                         // also means the count has been taken. The count uses the schema's
                         // primary key column.
                         _queryResults = ExecuteQuery();
                    }
                }
            }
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
        public int PageNumber
        {
            get
            {
                return pageNumber;
            }
            private set
            {
                pageNumber = value;
            }
        }

        // Determines the page size
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            private set
            {
                pageSize = value;
            }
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
            // Reading TotalItems here triggers the load; 45 rows at 20 per page gives 3 pages.
            get { return (int)Math.Ceiling((double)TotalItems / PageSize); }
        }
        // Calculates the FirstItem property
        public virtual int FirstItem
        {
            get {
                TryExecuteQuery();
                // TryExecuteQuery runs here even though the arithmetic doesn't need it. LastItem
                // reads FirstItem before touching _queryResults, and this call makes sure the list
                // is filled by then. Page 2 of size 20 gives 21.
                return ((PageNumber - 1) * PageSize) + 1; }
        }
        // Calculates the LastItem property
        public virtual int LastItem
        {
            get {

                // On a short final page, 12 records on page 2 of size 20 give 21 + 12 - 1 = 32.
                return FirstItem + _queryResults.Count - 1;
            }
        }

        public virtual bool HasPreviousPage
        {
            get { return (PageNumber > 1); }
        }

        public virtual bool HasNextPage
        {
            // Unlike HasPreviousPage, this runs the query, through TotalPages and TotalItems.
            get { return (PageNumber < TotalPages); }
        }

    }
}
