// Stands in for SubSonic 2's SubSonic.SqlQuery: SELECT * FROM a table, optionally one page of it.
using System.Collections.Generic;

namespace SubSonic
{
    public class SqlQuery
    {
        private TableSchema.Table _table;
        private int _currentPage;
        private int _pageSize;

        public SqlQuery From(TableSchema.Table table)
        {
            _table = table;
            return this;
        }

        /// <summary>
        /// Limits the query to the 1-based page currentPage of pageSize rows.
        /// </summary>
        public SqlQuery Paged(int currentPage, int pageSize)
        {
            _currentPage = currentPage;
            _pageSize = pageSize;
            return this;
        }

        /// <summary>
        /// Counts every row the query matches, paged or not.
        /// </summary>
        public int GetRecordCount()
        {
            return DataService.ExecuteScalar("SELECT COUNT(*) FROM [" + _table.Name + "]");
        }

        public List<T> ExecuteTypedList<T>() where T : new()
        {
            return DataService.ExecuteTypedList<T>(_table, _currentPage, _pageSize);
        }
    }
}
