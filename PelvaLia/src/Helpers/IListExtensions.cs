/*
 * Returns true for a null or empty IList; as an extension method it can be called on a null
 * reference.
 */
using System.Collections.Generic;

namespace PelvaLia.Helpers
{
    public static class IListExtensions
    {
        public static bool IsNoData<T>(this IList<T> list)
        {
            if (list == null) return true;
            else if (list.Count <= 0) return true;
            else return false;
        }
    }
}
