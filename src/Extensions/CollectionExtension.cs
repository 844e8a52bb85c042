/*
 * Extension helpers for collections: snapshot iteration, depth-first flattening, key-based
 * distinct, ordered insertion into sorted lists, dictionary building with different duplicate-key
 * policies, hash sets, counting in sorted lists and paging. The insert methods run a binary search
 * that returns the bitwise complement of a position, then complement it back before inserting. A
 * repeated key is logged and skipped, merged into the first value through IDuplicate, or
 * overwritten, depending on which method is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JALLATIX.EIVS.CoreService.Utils;


namespace JALLATIX.EIVS.CoreService.Extensions
{
    public static class CollectionExtension
    {
        public static void ForEach<T>(this IEnumerable<T> input, Action<T> action)
        {
            if (input == null) throw new ArgumentNullException("input");
            // Enumerates a ToList snapshot, so action may add to or remove from the source without
            // breaking the loop.
            foreach (var item in input.ToList())
            {
                action(item);
            }
        }

        public static void AddRange<T>(this ICollection<T> list, IEnumerable<T> elements)
        {
            foreach (T elem in elements)
                list.Add(elem);
        }

        public static ReadOnlyCollection<T> AsReadOnly<T>(this IList<T> arr)
        {
            return new ReadOnlyCollection<T>(arr);
        }

        /// <summary>
        /// Lazy depth-first pre-order walk: each item is yielded before its children, and a null
        /// from recursion marks a leaf. A stack of enumerators stands in for recursive calls.
        /// Example: root A with children B and C, and B with child D, yields A, B, D, C.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> input, Func<T, IEnumerable<T>> recursion)
        {
            var stack = new Stack<IEnumerator<T>>();
            try
            {
                stack.Push(input.GetEnumerator());

                while (stack.Count > 0)
                {
                    while (stack.Peek().MoveNext())
                    {
                        var currentObj = stack.Peek().Current;
                        yield return currentObj;

                        IEnumerable<T> children = recursion.Invoke(currentObj);
                        if (children != null)
                            stack.Push(children.GetEnumerator());
                    }

                    // An exhausted enumerator is disposed and popped, so the walk resumes at its
                    // parent's level.
                    stack.Pop().Dispose();
                }
            }
            finally
            {
                // This also runs when the caller stops enumerating early, because disposing the
                // iterator executes the finally block.
                while (stack.Count > 0) // Clean up in case of an exception.
                    stack.Pop().Dispose();
            }
        }

        /// <summary>
        /// Elements are compared by the key from keySelector through CommonEqualityComparer, and
        /// LINQ Distinct keeps the first element of each equal group.
        /// </summary>
        public static IEnumerable<T> Distinct<T, V>(this IEnumerable<T> source, Func<T, V> keySelector)
        {
            return source.Distinct(new CommonEqualityComparer<T, V>(keySelector));
        }

        /// <summary>
        /// Same, but comparer decides key equality.
        /// </summary>
        public static IEnumerable<T> Distinct<T, V>(this IEnumerable<T> source, Func<T, V> keySelector, IEqualityComparer<V> comparer)
        {
            return source.Distinct(new CommonEqualityComparer<T, V>(keySelector, comparer));
        }



        #region OrderInsert

        /// <summary>
        /// Binary search over index to index+length-1 by the string compareField returns, compared
        /// in the current culture. asc says whether that range is sorted ascending or descending,
        /// and descending flips which half is dropped. A hit returns the complement of the matching
        /// index, and a miss returns the complement of lo. Example: ascending keys a, c, e and new
        /// key d: i=1 gives c&lt;d so lo=2, then i=2 gives e&gt;d so hi=1, and ~2 is returned.
        /// </summary>
        internal static int InternalBinarySearch<T>(IList<T> collection, int index, int length, Func<T, string> compareField, T addItem, bool asc)
        {
            int lo = index;
            int hi = index + length - 1;
            var addItemKey = compareField(addItem);
            while (lo <= hi)
            {
                // Midpoint is lo plus half the gap, which stays in int range where lo + hi could
                // overflow.
                int i = lo + ((hi - lo) >> 1);
                int order = string.Compare(compareField(collection[i]), addItemKey, StringComparison.CurrentCulture);

                //equals
                if (order == 0) { return ~i; }


                if (asc)
                {
                    if (order < 0) lo = i + 1; else hi = i - 1;
                }
                else
                {
                    if (order > 0) lo = i + 1; else hi = i - 1;
                }
            }

            // With an empty range lo still equals index, so the item goes at the start of the
            // range.
            return ~lo;
        }

        /// <summary>
        /// Inserts addItem into a Collection already sorted by compareField and returns its
        /// position. When a key is equal, the new item goes before the existing one.
        /// </summary>
        public static int InsertByStringOrder<T>(this Collection<T> source, Func<T, string> compareField, T addItem, int index = 0, bool asc = true, int length = -1)
            where T : class
        {
            // Only the default (-1) means "to the end", that is Count - index. Example: Count 10 and
            // index 3 search 7 items.
            if (length == -1)
            {
                length = source.Count - index;
            }

            return InsertByStringOrder(source, compareField, addItem, index, length, asc);
        }

        public static int InsertByStringOrder<T>(this Collection<T> source, Func<T, string> compareField, T addItem, int index, int length, bool asc)
          where T : class
        {
            // Rejects a range that runs past Count, for example Count 5 with index 3 and length 3.
            if (source.Count < index + length)
                throw new ArgumentOutOfRangeException("The index is over count");

            int pos = InternalBinarySearch(source, index, length, compareField, addItem, asc);
            // Undoes the complement, which gives the insertion slot whether or not an equal key
            // was found.
            pos = ~pos;
            source.Insert(pos, addItem);

            return pos;
        }

        /// <summary>
        /// Same ordered insert for any IList, but compareResult(existing, addItem) decides order
        /// instead of a string key. In ascending terms it must return a negative value when the
        /// existing item is smaller.
        /// </summary>
        public static int InsertByOrder<T>(this IList<T> collection, int index, int length, Func<T, T, int> compareResult, T addItem, bool asc)
        {
            if (collection.Count < index + length)
                throw new ArgumentOutOfRangeException("The index is over count");

            int pos = InternalBinarySearch(collection, index, length, compareResult, addItem, asc);
            pos = ~pos;
            collection.Insert(pos, addItem);

            return pos;
        }

        public static int InsertByOrder<T>(this IList<T> collection, Func<T, T, int> compareResult, T addItem, bool asc)
        {
            return InsertByOrder(collection, 0, collection.Count, compareResult, addItem, asc);
        }

        /// <summary>
        /// Comparer-based twin of the string search, with the same complement encoding. Because it
        /// is public, callers get a negative value on both a hit and a miss.
        /// </summary>
        public static int InternalBinarySearch<T>(this IList<T> collection, int index, int length, Func<T, T, int> compareResult, T compareValue, bool asc)
        {
            int lo = index;
            int hi = index + length - 1;


            while (lo <= hi)
            {
                int i = lo + ((hi - lo) >> 1);
                int order = compareResult(collection[i], compareValue);

                //equals
                if (order == 0) { return ~i; }


                if (asc)
                {
                    if (order < 0) lo = i + 1; else hi = i - 1;
                }
                else
                {
                    if (order > 0) lo = i + 1; else hi = i - 1;
                }
            }

            return ~lo;
        }

        /// <summary>
        /// Also reports the last comparison through result: 0 on a hit, the final probe's value on
        /// a miss, and -1 when the range is empty and no probe ran.
        /// </summary>
        public static int InternalBinarySearch<T>(this IList<T> collection, int index, int length, Func<T, T, int> compareResult, T compareValue, bool asc, out int result)
        {
            int lo = index;
            int hi = index + length - 1;
            result = -1;
            while (lo <= hi)
            {
                int i = lo + ((hi - lo) >> 1);
                result = compareResult(collection[i], compareValue);

                //equals
                if (result == 0)
                {
                    return ~i;
                }

                if (asc)
                {
                    if (result < 0) lo = i + 1; else hi = i - 1;
                }
                else
                {
                    if (result > 0) lo = i + 1; else hi = i - 1;
                }
            }


            return ~lo;
        }
        #endregion

        #region Dup

        /// <summary>
        /// Keeps the first value for each key. A later duplicate is reported through
        /// LogService.Error with its key and value, then dropped, so duplicates do not throw as
        /// they would with LINQ ToDictionary.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionaryDup<T, TKey, TValue>(this IEnumerable<T> collection, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            TKey key;
            TValue value;
            foreach (T t in collection)
            {
                key = keySelector(t);
                value = valueSelector(t);
                if (dictionary.ContainsKey(key))
                {
                    LogService.Error(string.Format("Has dup key,{0},{1}", key, value));
                }
                else
                {
                    dictionary.Add(key, value);
                }
            }

            return dictionary;
        }

        public static Dictionary<TKey, TValue> ToDictionaryDup<TKey, TValue>(this IEnumerable<TValue> collection, Func<TValue, TKey> keySelector)
        {
            return collection.ToDictionaryDup(keySelector, p => p);
        }
        #endregion

        #region Duplicate
        /// <summary>
        /// The first value for a key is stored, and each later value with that key goes to that
        /// stored object's Add. The first object is therefore mutated, and later ones never become
        /// dictionary values.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionaryDuplicate<T, TKey, TValue>(this IEnumerable<T> collection, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
          where TValue : class, IDuplicate<TValue>
        {
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            TKey key;
            TValue valueArg;
            TValue value;
            foreach (T t in collection)
            {
                key = keySelector(t);
                valueArg = valueSelector(t);
                if (dictionary.ContainsKey(key))
                {
                    value = dictionary[key];
                    value.Add(valueArg);
                }
                else
                {
                    dictionary.Add(key, valueArg);
                }
            }

            return dictionary;
        }

        public static Dictionary<TKey, TValue> ToDictionaryDuplicate<TKey, TValue>(this IEnumerable<TValue> collection, Func<TValue, TKey> keySelector)
          where TValue : class, IDuplicate<TValue>
        {
            return collection.ToDictionaryDuplicate(keySelector, p => p);
        }

        /// <summary>
        /// The indexer overwrites, so the last value per key wins. Example: (k,1) then (k,2) leaves
        /// k mapped to 2.
        /// </summary>
        public static Dictionary<TKey, TValue> DistinctDictionaryLast<TValue, TKey, T>(this IEnumerable<T> source, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
            TKey key;
            foreach (T element in source)
            {
                key = keySelector(element);
                dictionary[key] = valueSelector(element);
            }

            return dictionary;
        }

        /// <summary>
        /// A new key stores value directly. For an existing key, value is added to the stored
        /// object only when its Contains reports it absent.
        /// </summary>
        public static void AddDuplicateKey<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
          where TValue : class, IDuplicate<TValue>
        {
            if (dict.ContainsKey(key))
            {
                var list = dict[key];
                if (!list.Contains(value))
                {
                    list.Add(value);
                }
            }
            else
            {
                dict.Add(key, value);
            }
        }

        /// <summary>
        /// Returns true only when the key exists and some item of the stored value satisfies func.
        /// A missing key returns false without calling func.
        /// </summary>
        public static bool ContainsKeyDuplicate<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, Func<TValue, bool> func)
          where TValue : class, IDuplicate<TValue>
        {
            if (dict.ContainsKey(key))
            {
                var list = dict[key];
                return list.Any(func);
            }
            return false;
        }
        #endregion

        #region HashSet
        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> collection)
        {
            return collection.ToHashSet(p => p);
        }

        public static HashSet<T> ToHashSet<T, TItem>(this IEnumerable<TItem> collection, Func<TItem, T> func)
        {
            var set = new HashSet<T>();
            T value;
            foreach (var it in collection)
            {
                value = func(it);
                if (!set.Contains(value))
                {
                    set.Add(value);
                }
            }

            return set;
        }
        #endregion

        #region List
        /// <summary>
        /// list must be sorted by comparer so BinarySearch finds a match. From that match it counts
        /// every element equal to item, walking left down to index 0 and right to the end. Example:
        /// [1,2,2,2,3] with item 2 matches at index 2; the left walk counts indexes 2 and 1, the
        /// right walk counts 3, giving 3.
        /// </summary>
        public static int BinarySearchCount<T>(this List<T> list, T item, IComparer<T> comparer)
        {
            var result = 0;

            var i = list.BinarySearch(item, comparer);
            // An item not in the list counts 0.
            if (i < 0)
                return result;
            var j = i;
            var k = i + 1;

            //left
            if (j < list.Count)
            {
                while (j >= 0)
                {
                    if (comparer.Compare(item, list[j]) == 0)
                    {
                        result++;
                    }

                    j--;
                }
            }

            //right
            if (k < list.Count)
            {
                while (k < list.Count)
                {
                    if (comparer.Compare(item, list[k]) == 0)
                    {
                        result++;
                    }
                    k++;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the index when List.BinarySearch finds item in the sorted list, and -1 otherwise
        /// instead of BinarySearch's negative complement.
        /// </summary>
        public static int BinarySearchIndex<T>(this List<T> list, T item) where T : IComparable<T>
        {
            var i = list.BinarySearch(item);

            if (list.Count > i && i >= 0)
            {
                var t = list[i];
                if (item.CompareTo(t) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Calls exeAction on consecutive slices of pageSize items, then once on any remainder;
        /// pageSize must be positive. Example: 23 items with pageSize 10 give slices 0-9, 10-19 and
        /// 20-22.
        /// </summary>
        public static void ExecuteOnPageSize<T>(this List<T> list, int pageSize, Func<List<T>, int> exeAction)
        {
            var left = list.Count % pageSize;
            var page = list.Count / pageSize;

            for (var i = 0; i < page; i++)
            {
                var subList = list.GetRange(pageSize * i, pageSize);
                exeAction(subList);
            }

            if (left > 0)
            {
                var subList = list.GetRange(pageSize * page, left);
                exeAction(subList);
            }
        }
        #endregion
    }
}
