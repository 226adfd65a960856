using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.NHibernate;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Helpers that return a default instead of throwing when the result is not unique.
    /// </summary>
    public static class LinqExtensions
    {
        /// <summary>
        /// Runs the action on each item.
        /// </summary>
        public static void ForEach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// This SingleOrDefault variant won't throw an exception if the predicate conditions are not clear:
        /// <para/> returns: single record satisfying the predicate condition, or null if conditions not met exactly once
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source">enumeration to query</param>
        /// <returns>item if only one item in source otherwise the default value is returned</returns>
        public static TSource SingleOrDefaultSilent<TSource>(this IEnumerable<TSource> source)
        {
            return source.SingleOrDefaultSilent<TSource>(null);
        }

        /// <summary>
        /// This SingleOrDefault variant won't throw an exception if the predicate conditions are not clear:
        /// <para/> returns: single record satisfying the predicate condition, or null if conditions not met exactly once
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source">enumeration to query</param>
        /// <param name="predicate">predicate to match.</param>
        /// <returns>item if only one item in source otherwise the default value is returned</returns>
        public static TSource SingleOrDefaultSilent<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            // A null predicate uses the whole source; arrays are reused without copying and other
            // sources are enumerated once.
            IEnumerable<TSource> _source = predicate == null ? source : source.Where(predicate);
            TSource[] copiedArray = _source as TSource[] ?? _source.ToArray();

            // Zero or more than one match both give default(TSource), null for reference types.
            if(copiedArray.Length == 1)
                return copiedArray.SingleOrDefault();
            else
                return default(TSource);
        }

        /// <summary>
        /// returns: first record, if only one record satisfy the predicate condition, or null if conditions not met exactly once (not 0 or > 1)
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source">enumeration to query</param>
        /// <returns>item if only one item in source otherwise the default value is returned</returns>
        public static TSource GetUniqueOrDefault<TSource>(this IEnumerable<TSource> source, TSource defaultValue)
        {
            // Distinct uses default equality, so duplicates of one value count as one: { 5, 5 }
            // yields 5, while { 5, 6 } or an empty source yields defaultValue.
            IEnumerable<TSource> _source = source.Distinct();
            TSource[] copiedArray = _source as TSource[] ?? _source.ToArray();

            if(copiedArray.Length == 1)
            {
                return copiedArray.FirstOrDefault();
            }

            return defaultValue;
        }
    }
}
