/*
 * Same null-or-empty check for List<T>, which the compiler prefers over the IList overload for
 * List arguments.
 */
using System.Collections.Generic;

namespace PelvaLia.Helpers
{
    public static class ListExtensions
    {
        public static bool IsNoData<T>(this List<T> list)
        {
            if (list == null) return true;
            else if (list.Count <= 0) return true;
            else return false;
        }
    }
}
