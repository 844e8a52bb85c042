/*
 * Contract for an enumerable collection of reference-type items with add, remove, count, clear and
 * Distroy.
 */
using System.Collections.Generic;

namespace JALLATIX.EIVS.CoreService
{
    public interface IDuplicate<T> : IEnumerable<T> where T : class
    {
        void Add(T item);
        int Count { get; }
        void Remove(T item);
        T Distroy();
        void Clear();
    }
}
