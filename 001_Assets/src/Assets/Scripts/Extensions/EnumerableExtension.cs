// Sequence helpers the game calls on arrays, lists, RepeatedFields and ReactiveCollections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio
{
    public static class EnumerableExtension
    {
        public static bool IsNullOrNotAny<T>(this IEnumerable<T> source)
        {
            // True for null or empty; Any stops after the first element, so a lazy sequence is not
            // run in full.
            return source == null || !source.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void ForEachWithIncr<T>(this IEnumerable<T> source, Action<int, T> action)
        {
            var i = 0;
            foreach (var item in source)
            {
                action(i++, item);
            }
        }

        public static void ForEachWithIncr<T, U>(this IEnumerable<T> source, IEnumerable<U> other, Action<int, U> action)
        {
            // Zip stops at the shorter sequence and passes on other's items: a source of 3 and an
            // other of 5 call action on other's first three items with 0, 1 and 2.
            source.Zip(other, (_, item) => item).ForEachWithIncr(action);
        }

        public static T Find<T>(this IEnumerable<T> source, Predicate<T> match)
        {
            // No match gives default(T), which cannot be told apart from a matching default
            // element; on a variable typed List<T>, its own instance Find is chosen instead.
            return source.FirstOrDefault(item => match(item));
        }

        /// <summary>
        /// Returns the zero-based position of the first match, or -1 when nothing matches.
        /// </summary>
        public static int ElementOrder<T>(this IEnumerable<T> source, Predicate<T> predicate)
        {
            var i = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public static IEnumerable<T> AsSafeEnumerable<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        public static IEnumerable<T> ConcatSafe<T>(this IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null)
            {
                // A null side counts as empty; when one side is null, the other is returned as it
                // is.
                return second ?? Enumerable.Empty<T>();
            }
            return second == null ? first : first.Concat(second);
        }

        public static IOrderedEnumerable<T> OrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector, bool isAscending)
        {
            return isAscending ? source.OrderBy(keySelector) : source.OrderByDescending(keySelector);
        }

        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            // Keeps the first element of each key, in order of first appearance: keys 1, 2, 1 keep
            // the first and second items.
            return source.GroupBy(keySelector).Select(group => group.First());
        }

        // 要素を1つ無作為に選ぶ (空なら default)
        public static T Random<T>(this IEnumerable<T> source)
        {
            var list = source.ToList();
            // The int upper bound of Range is exclusive, so the index runs from 0 to Count-1.
            return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
