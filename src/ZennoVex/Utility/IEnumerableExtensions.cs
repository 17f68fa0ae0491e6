/*
 * Applies an action to each item in enumeration order; an exception from the action ends the loop.
 */
using System;
using System.Collections.Generic;

namespace ZennoVex.Utility
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
