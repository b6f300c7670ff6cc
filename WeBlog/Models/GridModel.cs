/*
 * Base for paged, sorted list view models. Subclasses supply the unfiltered query through
 * GetSuperSet, and Data applies the sort column and direction from GridSettings, then cuts out one
 * page with MvcContrib. GridSettings holds the request values and their fallbacks: page 1, page
 * size 10 and ascending order.
 */
using System.Collections.Generic;
using System.Linq;
using MvcContrib.Pagination;
using MvcContrib.Sorting;
using MvcContrib.UI.Grid;

namespace WeBlog.Models {
    public abstract class GridModel<T> {
                /// <summary>
                /// Cached after the first read of Data, so any filter that GetSuperSet depends on
                /// must be set before then.
                /// </summary>
                private IQueryable<T> _superset;
        
        public abstract IQueryable<T> GetSuperSet();

        protected GridModel(GridSettings settings) {
            Settings = settings;
        }

        public GridSortOptions GridSortOptions {
            get {
                // A null, empty or whitespace Column such as "  " falls back to DefaultSortColumn.
                return new GridSortOptions {
                                               Column = string.IsNullOrWhiteSpace(Settings.Column) ? Settings.DefaultSortColumn : Settings.Column,                                                                                             Direction = Settings.Direction
                                           };
            }
        }

        public GridSettings Settings { get; set; }

        public IPagination PagingInfo {
            // Null if Data's result is not an IPagination.
            get { return Data as IPagination; }
        }

        public IEnumerable<T> Data {
            get {
                if (_superset == null) _superset = GetSuperSet();
                var sortOptions = GridSortOptions;
                // Sorting and paging run again on every read. With Page and PageSize null and
                // DefaultPageSize 10, the result is page 1, holding items 1 to 10.
                return
                    _superset.OrderBy(sortOptions.Column, sortOptions.Direction)
                        .AsPagination(Settings.Page ?? 1, Settings.PageSize ?? Settings.DefaultPageSize);
            }
        }        
    }

    public class GridSettings {
        public string DefaultSortColumn { get; set; }
        public int DefaultPageSize { get; set; }
        public SortDirection Direction {
            get; set;
        }
        public string Column { get; set; }
        public int? Page { get; set; }
        public int? PageSize { get; set; }

        public GridSettings() {
            DefaultPageSize = 10;
            this.Page = 1;
            Direction = SortDirection.Ascending;
        }

        public GridSettings(string defaultSortColumn) : this() {
            DefaultSortColumn = defaultSortColumn;
        }
    }
}
