// Stand-in for MvcContrib's MvcContrib.Sorting.SortExtensions: ordering a query by a column name.
using System.Linq;
using System.Linq.Expressions;

namespace MvcContrib.Sorting
{
    public static class SortExtensions
    {
        /// <summary>
        /// Orders by the named property ("Title", or a path such as "Author.LastName"); a blank
        /// name leaves the order as it is.
        /// </summary>
        public static IQueryable<T> OrderBy<T>(this IQueryable<T> datasource, string propertyName, SortDirection direction)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
                return datasource;

            var parameter = Expression.Parameter(typeof(T), "x");
            Expression body = parameter;
            foreach (var member in propertyName.Split('.'))
                body = Expression.PropertyOrField(body, member);

            var method = direction == SortDirection.Descending ? "OrderByDescending" : "OrderBy";
            var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), body.Type },
                datasource.Expression, Expression.Quote(Expression.Lambda(body, parameter)));
            return datasource.Provider.CreateQuery<T>(call);
        }
    }
}
