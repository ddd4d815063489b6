// Stands in for Syncfusion's Syncfusion.Data (Syncfusion.Data.Extensions.FunctionalExtensions.ForEach).
using System;
using System.Collections.Generic;

namespace Syncfusion.Data.Extensions
{
    public static class FunctionalExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}
