// Stands in for SubSonic 2's SubSonic.Query: a whole-table query, paged by PageIndex and PageSize.
using System.Collections.Generic;

namespace SubSonic
{
    public class Query
    {
        public Query(TableSchema.Table table)
        {
            Schema = table;
        }

        public TableSchema.Table Schema { get; private set; }

        /// <summary>
        /// 1-based page to read; with PageSize 0 (the default) all rows are read.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }

        public int GetCount(string columnName)
        {
            return DataService.ExecuteScalar("SELECT COUNT([" + columnName + "]) FROM [" + Schema.Name + "]");
        }

        public List<T> ExecuteTypedList<T>() where T : new()
        {
            return DataService.ExecuteTypedList<T>(Schema, PageIndex, PageSize);
        }
    }
}
