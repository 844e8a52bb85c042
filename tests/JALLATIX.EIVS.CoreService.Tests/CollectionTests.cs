/*
 * Checks the collection extensions by their visible results. These cover depth-first flattening,
 * ForEach on a list that shrinks while it is walked, and key-based Distinct. They also cover
 * inserts that keep an ascending or descending order, also inside a sub-range, dictionaries built
 * from keys that repeat, hash sets, counting binary search and paging. The constructor calls
 * Logging.Take, which sets up log4net and LogService on first use and drops lines captured
 * earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JALLATIX.EIVS.CoreService.Extensions;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class CollectionTests
    {
        public CollectionTests()
        {
            Logging.Take();
        }

        class Node
        {
            public string Name;
            /// <summary>
            /// Leaves get an empty array, so Flatten meets an empty sequence for them and not null.
            /// </summary>
            public Node[] Children = new Node[0];
        }

        [Fact]
        public void FlattenForEachAndDistinct()
        {
            var tree = new[]
            {
                new Node { Name = "A", Children = new[] { new Node { Name = "B", Children = new[] { new Node { Name = "D" } } }, new Node { Name = "C" } } },
                new Node { Name = "E" }
            };
            // "ABDCE" shows pre-order: each node comes before its children, and all of A's subtree
            // (B, D, C) comes before the next root E.
            Assert.Equal("ABDCE", string.Concat(tree.Flatten(n => n.Children).Select(n => n.Name)));

            var list = new List<int> { 1, 2, 3 };
            // Called through the class because list.ForEach would bind to List<T>.ForEach, which
            // throws when the list changes during the walk; the extension is expected to visit all
            // three items even though each call removes one.
            CollectionExtension.ForEach(list, i => list.Remove(i));
            Assert.Empty(list);

            // The first item per key wins: "ab" and "ax" share 'a', so "ax" is dropped; with a
            // case-insensitive comparer "A" counts as a duplicate of "a".
            Assert.Equal(new[] { "ab", "c" }, new[] { "ab", "ax", "c" }.Distinct(s => s[0]));
            Assert.Equal(new[] { "a" }, new[] { "a", "A" }.Distinct(s => s, StringComparer.OrdinalIgnoreCase));
        }

        [Fact]
        public void OrderedInsertsKeepTheOrder()
        {
            var asc = new Collection<string> { "a", "c", "e" };
            // Returns the index used: in a, c, e the value d goes after c, at index 2.
            Assert.Equal(2, asc.InsertByStringOrder(s => s, "d"));
            var desc = new Collection<string> { "e", "c", "a" };
            // With false the list is read as descending, so b falls between c and a, at index 2.
            Assert.Equal(2, desc.InsertByStringOrder(s => s, "b", 0, false));
            Assert.Equal(new[] { "e", "c", "b", "a" }, desc);

            var ranged = new Collection<string> { "x", "y", "a", "c", "e" };
            // x and y lie before the searched range that starts at index 2, so they do not disturb
            // it; d lands between c and e, at index 4 of the whole list.
            Assert.Equal(4, ranged.InsertByStringOrder(s => s, "d", 2, true, 3));
            Assert.Equal(new[] { "x", "y", "a", "c", "d", "e" }, ranged);
            // A range that does not fit the six items now in the list is expected to throw, not to
            // be cut short.
            Assert.Throws<ArgumentOutOfRangeException>(() => ranged.InsertByStringOrder(s => s, "z", 4, true, 3));

            var numbers = new List<int> { 5, 3, 1 };
            // In descending order 4 goes between 5 and 3, at index 1.
            Assert.Equal(1, numbers.InsertByOrder((a, b) => a.CompareTo(b), 4, false));
            Assert.Equal(new[] { 5, 4, 3, 1 }, numbers);
            int result;
            Assert.Equal(~1, numbers.InternalBinarySearch(0, numbers.Count, (a, b) => a.CompareTo(b), 4, false, out result));
            Assert.Equal(0, result);
        }

        /// <summary>
        /// A bag holds itself as its first item, so a bag made from one word already counts 1;
        /// Distroy removes and returns the last item.
        /// </summary>
        class Bag : IDuplicate<Bag>
        {
            readonly List<Bag> items = new List<Bag>();
            public string Name;
            public Bag(string name) { Name = name; items.Add(this); }
            public void Add(Bag item) { items.Add(item); }
            public int Count { get { return items.Count; } }
            public void Remove(Bag item) { items.Remove(item); }
            public Bag Distroy() { var last = items.Last(); items.Remove(last); return last; }
            public void Clear() { items.Clear(); }
            public IEnumerator<Bag> GetEnumerator() { return items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        [Fact]
        public void DictionariesWithDuplicateKeys()
        {
            var words = new[] { "apple", "avocado", "banana" };
            // ToDictionaryDup keeps the first value for a key (apple), while
            // DistinctDictionaryLast keeps the last (avocado).
            Assert.Equal("apple", words.ToDictionaryDup(w => w[0])['a']);
            Assert.Equal("avocado", words.DistinctDictionaryLast(w => w[0], w => w)['a']);

            var bags = words.Select(w => new Bag(w)).ToList();
            // The first bag for a key becomes the group and later bags with that key are added to
            // it, so 'a' enumerates apple then avocado, and there are 2 keys, a and b.
            var byLetter = bags.ToDictionaryDuplicate(b => b.Name[0]);
            Assert.Equal(2, byLetter.Count);
            Assert.Equal(new[] { "apple", "avocado" }, byLetter['a'].Select(b => b.Name));

            // Adding avocado again does not grow the group: with apricot, 'a' holds 3, and the new
            // key 'c' brings the keys to 3.
            byLetter.AddDuplicateKey('a', bags[1]);
            byLetter.AddDuplicateKey('a', new Bag("apricot"));
            byLetter.AddDuplicateKey('c', new Bag("cherry"));
            Assert.Equal(3, byLetter['a'].Count);
            // The key is looked up and its items tested; a key that is absent gives false.
            Assert.True(byLetter.ContainsKeyDuplicate('a', b => b.Name == "apricot"));
            Assert.False(byLetter.ContainsKeyDuplicate('b', b => b.Name == "apricot"));
            Assert.False(byLetter.ContainsKeyDuplicate('z', b => true));
            Assert.Equal(3, byLetter.Count);

            // Repeats collapse, 1, 2, 1 giving {1, 2}; the overload with a selector hashes the
            // first letters.
            Assert.Equal(new HashSet<int> { 1, 2 }, CollectionExtension.ToHashSet(new[] { 1, 2, 1 }));
            Assert.Equal(new HashSet<char> { 'a', 'b' }, words.ToHashSet(w => w[0]));
        }

        [Fact]
        public void SearchesAndPages()
        {
            var comparer = Comparer<int>.Default;
            var sorted = new List<int> { 1, 2, 2, 2, 3 };
            // Counts equal items in a sorted list: three 2s; a value that falls between items or
            // below them counts 0.
            Assert.Equal(3, sorted.BinarySearchCount(2, comparer));
            Assert.Equal(0, new List<int> { 1, 3 }.BinarySearchCount(2, comparer));
            Assert.Equal(0, new List<int> { 1, 3 }.BinarySearchCount(0, comparer));
            // A hit gives its index and a miss gives -1, unlike List<T>.BinarySearch, which would
            // give ~1 for 2 here.
            Assert.Equal(1, new List<int> { 1, 3 }.BinarySearchIndex(3));
            Assert.Equal(-1, new List<int> { 1, 3 }.BinarySearchIndex(2));

            var sizes = new List<int>();
            // 25 items in pages of 10 reach the action as 10, 10 and a last page of 5.
            Enumerable.Range(0, 25).ToList().ExecuteOnPageSize(10, page => { sizes.Add(page.Count); return 0; });
            Assert.Equal(new[] { 10, 10, 5 }, sizes);
        }
    }
}
