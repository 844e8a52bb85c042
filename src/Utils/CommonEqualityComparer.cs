using System;
using System.Collections.Generic;

namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Represents a generic comparision object which compares two entities and should be passed to function which compares...
    /// </summary>
    /// <typeparam name="T">Type of the compared entities.</typeparam>
    /// <typeparam name="V">Type of key in comparing key.</typeparam>
    public class CommonEqualityComparer<T, V> : IEqualityComparer<T>
    {
        private Func<T, V> keySelector;
        private IEqualityComparer<V> comparer;

        /// <summary>
        /// Items are equal when their selected keys are equal under comparer. GetHashCode hashes
        /// the same key, so both methods stay consistent. For example, a key of x =&gt; x.Id
        /// compares by Id alone.
        /// </summary>
        public CommonEqualityComparer(Func<T, V> keySelector, IEqualityComparer<V> comparer)
        {
            this.keySelector = keySelector;
            this.comparer = comparer;
        }

        /// <summary>
        /// Uses EqualityComparer&lt;V&gt;.Default for the keys.
        /// </summary>
        public CommonEqualityComparer(Func<T, V> keySelector) : this(keySelector, EqualityComparer<V>.Default) { }

        public bool Equals(T x, T y)
        {
            return comparer.Equals(keySelector(x), keySelector(y));
        }

        public int GetHashCode(T obj)
        {
            return comparer.GetHashCode(keySelector(obj));
        }
    }
}
