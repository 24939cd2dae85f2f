/*
 * Extension and helper methods for lists and sequences that mostly treat a null list or null item
 * as a no-op or false result instead of throwing. Several helpers build on others: NewNN falls
 * back to New, and EliminateConsecutivePairsWithCondition keeps calling a private single-pass
 * helper until it reports that nothing was removed. The Eliminate and Split methods walk their
 * input in order and decide per element against the previously kept one or the running chunk
 * weight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Soap.Utils
{
    public static partial class ListUtils
    {
        /// <summary>
        /// The list is built from the params array, and a call with no arguments gives an empty
        /// list.
        /// </summary>
        public static List<T> New<T>(params T[] item)
        {
            return new List<T>(item);
        }
        /// <summary>
        /// Items are returned only when at least one is non-null, so NewNN&lt;string&gt;(null,
        /// null) gives an empty list, while (null, "a") keeps the null as well.
        /// </summary>
        public static List<T> NewNN<T>(params T[] item)
        {
            if (item != null)
            {
                if (item.Any(x => x != null))
                {
                    return ListUtils.New(item);
                }
            }
            return new List<T>();
        }
        /// <summary>
        /// A null list counts as empty, so the result is false whether or not a predicate is given.
        /// </summary>
        public static Boolean Any<T>(IEnumerable<T> list, Func<T, Boolean> predicate = null)
        {
            if (predicate == null)
            {
                if (list == null)
                    return false;
                else
                    return list.Any();
            }
            else
            {
                if (list == null)
                    return false;
                else
                    return list.Any<T>(predicate);
            }
        }
        public static void AddSafe<T>(this List<T> list, T newItem) where T : class
        {
            if (list != null)
                if (newItem != null)
                    list.Add(newItem);
        }
        /// <summary>
        /// Contains is a linear equality scan, so each call costs time in proportion to the list
        /// length.
        /// </summary>
        public static void AddSafeUnique<T>(this List<T> list, T newItem) where T : class
        {
            if (list != null)
                if (newItem != null && !list.Contains(newItem))
                    list.Add(newItem);
        }
        /// <summary>
        /// Null items in newItems are not filtered here, and items repeated inside newItems are
        /// added once because each is checked against the list as it grows.
        /// </summary>
        public static void AddRangeSafeUnique<T>(this List<T> list, IEnumerable<T> newItems) where T : class
        {
            if (list != null)
            {
                if (newItems != null)
                {
                    foreach (var newItem in newItems)
                    {
                        if (!list.Contains(newItem))
                            list.Add(newItem);
                    }
                }
            }
        }
        public static void AddSafeUnique<T>(this HashSet<T> list, T newItem) where T : class
        {
            if (list != null)
                if (newItem != null && !list.Contains(newItem))
                    list.Add(newItem);
        }
        /// <summary>
        /// Matches on the first element whose accessor value equals that of replaceItem, removes it
        /// and appends replaceItem at the end, so the old position is not kept; with no match
        /// nothing changes.
        /// </summary>
        public static void Replace<T, P>(this List<T> list, T replaceItem, Func<T, P> propertyAccessor = null)
        {
            var itemToRemove = list.FirstOrDefault(x => propertyAccessor(x).Equals(propertyAccessor(replaceItem)));
            if (itemToRemove != null)
            {
                list.Remove(itemToRemove);
                list.Add(replaceItem);
            }
        }





        /// <summary>
        /// A null list yields defaultValueForNullList, which is true unless the caller passes
        /// otherwise.
        /// </summary>
        public static Boolean IsPresent<T>(this IEnumerable<T> list, T itemToCheck, Boolean defaultValueForNullList = true)
        {
            if (list != null)
            {
                return list.Contains(itemToCheck);
            }
            else
                return defaultValueForNullList;
        }
        public static IEnumerable<TSource> WhereNN<TSource>(this IEnumerable<TSource> source) where TSource : class
        {
            return source.Where(x => x != null);
        }
        /// <summary>
        /// True only if at least one element is non-null; a sequence of nulls gives false.
        /// </summary>
        public static Boolean AnyNN<TSource>(this IEnumerable<TSource> source) where TSource : class
        {
            if (source == null)
                return false;
            else
                return source.Any(x => x != null);
        }

        public static bool MoreThanOne<TSource>(this List<TSource> source)
        {
            if (source == null)
                return false;
            else if (source.Count > 1)
                return true;
            else
                return false;
        }

        public static bool MoreThanOne<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
                return false;
            if (source.Any() == false)
                return false;

            // Skip(1).Any() checks for a second element while pulling at most two items.
            if (source.Skip(1).Any())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each entry in itemsToRemove removes only the first matching occurrence in source.
        /// </summary>
        public static void RemoveItems<TSource>(this IList<TSource> source, List<TSource> itemsToRemove)
        {
            if (source?.Any() == true)
            {
                if (itemsToRemove != null)
                {
                    if (itemsToRemove.Any())
                        itemsToRemove.ForEach(x => source.Remove(x));
                }
            }
        }

   

        /// <summary>
        /// Lazily yields each element unless it equals the last yielded one, so 1,1,2,1 gives
        /// 1,2,1. Without a comparer Equals is called on the previous element, so a null previous
        /// never matches and repeated nulls are all kept.
        /// </summary>
        public static IEnumerable<TSource> EliminateConsecutiveDuplicates<TSource>(this IEnumerable<TSource> source, IEqualityComparer<TSource> comparer = null)
        {
            var previous = default(TSource);
            var hasPrevious = false;

            foreach (var current in source)
            {
                var isDuplicated = hasPrevious && (comparer == null ? previous?.Equals(current) : comparer.Equals(current, previous)) == true;
                if (!isDuplicated)
                {
                    hasPrevious = true;
                    previous = current;
                    yield return current;
                }
            }

        }





        /// <summary>
        /// Only elements meeting the predicate can be dropped, and only when they equal the
        /// previously kept element; elements failing it are always kept and become the new
        /// comparison point. With predicate x &gt; 0, the input 1,1,0,0,2 gives 1,0,0,2.
        /// </summary>
        public static List<TSource> EliminateConsecutiveDuplicatesWithCondition<TSource>(this IList<TSource> source, Func<TSource, Boolean> predicate, IEqualityComparer<TSource> comparer = null)
        {
            TSource previous = default(TSource);
            Boolean hasPrevious = false;
            var result = new List<TSource>();
            foreach (var current in source)
            {
                Boolean isDuplicated = false;

                // isDuplicated is computed only for predicate-matching elements and stays false
                // for the rest.
                if (predicate(current))
                    isDuplicated = hasPrevious && (comparer == null ? previous?.Equals(current) : comparer.Equals(current, previous)) == true;

                {
                    if (!isDuplicated || !predicate(current))
                    {
                        hasPrevious = true;
                        previous = current;
                        result.Add(current);
                    }
                }
            }
            return result;

        }
        /// <summary>
        /// Works on a ToList copy, so source is left as it was and a null source gives null. Equal
        /// adjacent pairs that both meet the predicate are removed repeatedly, so removals cascade:
        /// with a predicate that always holds, A,B,B,A becomes A,A and then empty.
        /// </summary>
        public static List<TSource> EliminateConsecutivePairsWithCondition<TSource>(this IList<TSource> source, Func<TSource, Boolean> predicate, IEqualityComparer<TSource> comparer = null)
        {
            List<TSource> res = source?.ToList();
            Boolean proceed;
            do
            {
                res = eliminateConsecutivePairsWithCondition(out proceed, res, predicate, comparer);
            }
            while (proceed == true);

            return res;
        }

        /// <summary>
        /// One pass of EliminateConsecutivePairsWithCondition: drops the first two neighbours that
        /// both meet the predicate and are equal, and tells through proceed whether it did.
        /// </summary>
        private static List<TSource> eliminateConsecutivePairsWithCondition<TSource>(out Boolean proceed, List<TSource> list, Func<TSource, Boolean> predicate, IEqualityComparer<TSource> comparer)
        {
            proceed = false;
            if (list == null)
            {
                return list;
            }

            // Only the first matching pair is removed per call; the caller then restarts the scan
            // from index zero.
            for (int i = 0; i + 1 < list.Count; i++)
            {
                var current = list[i];
                var next = list[i + 1];
                if (predicate(current) && predicate(next)
                    && (comparer == null ? current?.Equals(next) : comparer.Equals(current, next)) == true)
                {
                    list.RemoveRange(i, 2);
                    proceed = true;
                    break;
                }
            }
            return list;
        }
        /// <summary>
        /// Items are added one at a time, so each addition raises its own collection-changed
        /// notification.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> observableCollection, IEnumerable<T> itemsToAdd)
        {
            if (observableCollection == null)
                return;

            if (itemsToAdd != null)
            {
                if (itemsToAdd.Any())
                {
                    foreach (var item in itemsToAdd)
                    {
                        observableCollection.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Packs items in order into chunks whose total weight stays within maxWeight; an item
        /// heavier than maxWeight still gets a chunk of its own. With maxWeight 10 and weights
        /// 4,5,3,12 the chunks are [4,5], [3], [12].
        /// </summary>
        public static List<List<T>> SplitListByItemWeightage<T>(this List<T> crudeList, Func<T, int> weightAccessor, int maxWeight)
        {
            var res = new List<List<T>>();
            int currentWeight = 0;
            var currentList = new List<T>();
            foreach (var item in crudeList)
            {
                var indWeight = weightAccessor.Invoke(item);
                // The Any check stops an empty chunk from being emitted when a first item alone
                // exceeds maxWeight.
                if (currentWeight + indWeight > maxWeight && currentList.Any())
                {
                    res.Add(currentList);
                    currentList = new List<T>();
                    currentWeight = 0;
                }
                currentList.Add(item);
                currentWeight = currentWeight + indWeight;

            }


            // The last chunk is still open after the loop and is added here unless it is empty.
            if (currentList != null)
            {
                if (currentList.Any())
                {
                    res.Add(currentList);
                }
            }

            return res;
        }

        public static void InsertAfter<T>(this IList<T> list, T newItem, T afterExisting)
        {
            if (list != null)
            {
                if (newItem != null)
                {
                    // IndexOf finds the first occurrence; when afterExisting is absent the new
                    // item is appended at the end.
                    var index = list.IndexOf(afterExisting);
                    if (index >= 0)
                        list.Insert(index + 1, newItem);
                    else
                        list.Add(newItem);
                }
            }

        }

        /// <summary>
        /// Hands the value to the function, so a step can follow in a chain of calls.
        /// </summary>
        public static TResult Pipe<T, TResult>(this T source, Func<T, TResult> func)
        {
            return func(source);
        }

        /// <summary>
        /// Lazily yields only items that are instances of T, skipping nulls and other types without
        /// error.
        /// </summary>
        public static IEnumerable<T> CastIList<T>(this IList uncastedList) where T : class
        {
            if (uncastedList?.Count > 0)
            {
                foreach (var item in uncastedList)
                {
                    var castedItem = item as T;
                    if (castedItem != null)
                        yield return castedItem;
                }
            }

        }


        /// <summary>
        /// A null side returns the other side unchanged, and both null gives null; otherwise LINQ
        /// Union lazily gives the distinct elements of both in first-seen order.
        /// </summary>
        internal static IEnumerable<T> Union<T>(IEnumerable<T> list1, IEnumerable<T> list2)
        {
            if (list1 == null)
                return list2;
            else if (list2 == null)
                return list1;
            else
                return list1.Union(list2);
        }

    }
}
