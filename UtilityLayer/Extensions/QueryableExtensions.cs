using System.Linq;
using System.Linq.Dynamic.Core;

namespace UtilityLayer.Extensions
{
    public static class QueryableExtensions
    {
        // Sorts by a column named at run time; dir is "asc" or "desc".
        public static IQueryable<T> OrderBy<T>(this IQueryable<T> source, string column, string dir)
        {
            // Any dir other than "desc" in any case, null included, sorts ascending; ("Title",
            // "DESC") gives "Title descending".
            return DynamicQueryableExtensions.OrderBy(source, column + (string.Equals(dir, "desc", System.StringComparison.OrdinalIgnoreCase) ? " descending" : " ascending"));
        }
    }
}
