using System;
using System.Collections.Generic;

namespace Oblenia.GoogleContacts.Utils.Extensions
{
    /// <summary>
    /// List helpers for the GData collections: filters that give lists, and first / single / any by predicate.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The specified item if there is one, else the first of the list (null for an empty list).
        /// </summary>
        public static T SpecifiedOrFirst<T>(this IList<T> list, T specified) where T : class
        {
            return specified ?? FirstOrDefault(list);
        }

        public static IList<T> Where<T>(this IEnumerable<T> items, Predicate<T> match)
        {
            List<T> result = new List<T>();
            foreach (T item in items) {
                if (match(item)) {
                    result.Add(item);
                }
            }
            return result;
        }

        public static IList<T> Take<T>(this IEnumerable<T> items, int count)
        {
            List<T> result = new List<T>();
            foreach (T item in items) {
                if (result.Count == count) {
                    break;
                }
                result.Add(item);
            }
            return result;
        }

        public static IList<T> Skip<T>(this IEnumerable<T> items, int count)
        {
            List<T> result = new List<T>(items);
            result.RemoveRange(0, Math.Min(count, result.Count));
            return result;
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> items)
        {
            return FirstOrDefault(items, item => true);
        }

        public static T FirstOrDefault<T>(this IEnumerable<T> items, Predicate<T> match)
        {
            foreach (T item in items) {
                if (match(item)) {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The one item that matches; the default if none does; throws if more than one does.
        /// </summary>
        public static T SingleOrDefault<T>(this IEnumerable<T> items, Predicate<T> match)
        {
            IList<T> found = Where(items, match);
            if (found.Count > 1) {
                throw new InvalidOperationException("More than one item matches.");
            }
            return found.Count == 0 ? default(T) : found[0];
        }

        public static bool Any<T>(this IEnumerable<T> items, Predicate<T> match)
        {
            return Where(items, match).Count > 0;
        }
    }
}
