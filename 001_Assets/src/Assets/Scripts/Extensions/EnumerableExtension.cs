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
            source.Zip(other, (_, item) => item).ForEachWithIncr(action);
        }

        public static T Find<T>(this IEnumerable<T> source, Predicate<T> match)
        {
            return source.FirstOrDefault(item => match(item));
        }

        public static int ElementOrder<T>(this IEnumerable<T> source, Func<T, bool> predicate)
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
                return second ?? Enumerable.Empty<T>();
            }
            return second == null ? first : first.Concat(second);
        }
    }
}
