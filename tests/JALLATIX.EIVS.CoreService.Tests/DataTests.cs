/*
 * Tests the data helpers. Enum collections are built from all, listed or excluded values and
 * refiltered in place. A collection's three-state IsSelectAll both follows and drives its items'
 * selection. The file also covers a queue capped in size and a dynamic object that reads and
 * writes through lookup tables. PropertyChangedNotifier is shown raising by name or expression,
 * running registered dependencies and logging a handler's exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JALLATIX.EIVS.CoreService.Utils;
using Microsoft.CSharp.RuntimeBinder;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class DataTests
    {
        public DataTests()
        {
            Logging.Take();
        }

        public enum Abc { A, B, C }

        /// <summary>
        /// Joins each adapter's Value, so an expectation reads as a string such as "ABC".
        /// </summary>
        static string Names<T>(IEnumerable<EnumAdapter<T>> adapters)
        {
            return string.Concat(adapters.Select(a => a.Value));
        }

        [Fact]
        public void EnumCollectionsWithAndWithoutReverse()
        {
            // With no arguments every value is listed; explicit values keep their given order, C
            // then A.
            Assert.Equal("ABC", Names(new EnumDataCollection<Abc>()));
            Assert.Equal("CA", Names(new EnumDataCollection<Abc>(Abc.C, Abc.A)));
            var listed = new ObservableCollection<Abc> { Abc.A, Abc.B };
            // A collection alone excludes its values, and true as the second argument keeps only
            // them; EnumDataSource follows the same rule for a list.
            Assert.Equal("C", Names(new EnumDataCollection<Abc>(listed)));
            Assert.Equal("AB", Names(new EnumDataCollection<Abc>(listed, true)));
            Assert.Equal("C", Names(new EnumDataSource<Abc>(listed.ToList())));
            Assert.Equal("AB", Names(new EnumDataSource<Abc>(listed.ToList(), true)));
            // int is not an enum, so the collection refuses it, and the adapter refuses the
            // undefined value 7.
            Assert.Throws<NotSupportedException>(() => new EnumDataCollection<int>());
            Assert.Throws<ArgumentException>(() => new EnumAdapter<Abc>((Abc)7));

            var collection = new EnumDataCollection<Abc>(Abc.A);
            collection.AddItem(Abc.B);
            Assert.Equal("AB", Names(collection));
            // Filter replaces the content: excluding B leaves A and C, true keeps only B, an empty
            // exclusion list restores all three, and an empty keep list empties it.
            collection.Filter(new ObservableCollection<Abc> { Abc.B });
            Assert.Equal("AC", Names(collection));
            collection.Filter(new ObservableCollection<Abc> { Abc.B }, true);
            Assert.Equal("B", Names(collection));
            collection.Filter(new ObservableCollection<Abc>());
            Assert.Equal("ABC", Names(collection));
            collection.Filter(new ObservableCollection<Abc>(), true);
            Assert.Empty(collection);
        }

        [Fact]
        public void SelectAllFollowsTheItems()
        {
            var first = new SelectableInfo();
            // The wrapper counts as an item like the plain info, so selecting it moves IsSelectAll
            // too.
            var second = new SelectableWrapper<SelectableInfo>(new SelectableInfo());
            var items = new SelectableCollection<ISelectable>();
            var changes = 0;
            ((INotifyPropertyChanged)items).PropertyChanged += (s, e) => { if (e.PropertyName == "IsSelectAll") changes++; };
            items.AddRange(new List<ISelectable> { first, second });
            // IsSelectAll is false with none selected, null with some, and true with all.
            Assert.Equal(false, items.IsSelectAll);
            first.IsSelected = true;
            Assert.Null(items.IsSelectAll);
            second.IsSelected = true;
            Assert.Equal(true, items.IsSelectAll);

            items.IsSelectAll = false;
            Assert.Equal(false, items.IsSelectAll);
            Assert.False(first.IsSelected || second.IsSelected);
            changes = 0;
            // Setting it selects every item yet raises the IsSelectAll change once, not once per
            // item.
            items.IsSelectAll = true;
            Assert.True(first.IsSelected && second.IsSelected);
            Assert.Equal(1, changes);
            // null is treated as false: every item is cleared.
            items.IsSelectAll = null;
            Assert.Equal(false, items.IsSelectAll);
            Assert.False(first.IsSelected || second.IsSelected);

            var third = new SelectableInfo();
            // Replacing an item by index hooks the new one, so its selection still reaches
            // IsSelectAll.
            items[0] = third;
            third.IsSelected = true;
            Assert.Null(items.IsSelectAll);
        }

        [Fact]
        public void FixedSizedQueueDropsTheOldest()
        {
            // With capacity 2, the third Enqueue pushes out 1, the oldest.
            var queue = new FixedSizedQueue<int>(2);
            queue.Enqueue(1);
            queue.Enqueue(2);
            queue.Enqueue(3);
            Assert.Equal(new[] { 2, 3 }, queue);
        }

        class Person
        {
            public string Name = "Ann";
        }

        [Fact]
        public void DynamicEntityReadsAndWritesThroughItsTables()
        {
            var person = new Person();
            object setOn = null;
            // Reads go through the getter table and writes through the setter table; the setter
            // receives the entity, not the person, as its first argument.
            var entity = new DynamicEntity<Person>(person,
                new Dictionary<string, Func<Person, object>> { { "Name", p => p.Name } },
                new Dictionary<string, Action<object, object>> { { "Name", (e, v) => { setOn = e; person.Name = (string)v; } } });
            var changed = new List<string>();
            ((INotifyPropertyChanged)entity).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            dynamic d = entity;
            Assert.Equal("Ann", (string)d.Name);
            d.Name = "Bob";
            // Age has no setter entry, yet assigning it still raises PropertyChanged; reading it
            // fails as a binder error because it has no getter.
            d.Age = 3;
            Assert.Equal("Bob", person.Name);
            Assert.Same(entity, setOn);
            Assert.Equal(new[] { "Name", "Age" }, changed);
            Assert.Throws<RuntimeBinderException>(() => (object)d.Age);
        }

        class Model : PropertyChangedNotifier
        {
            public int Runs;
            public string Name { get; set; }
            public int Count { get; set; }

            public Model()
            {
                // Runs++ runs whenever Name or Count is announced.
                RegisterPropertyDependency(() => Runs++, () => Name, () => Count);
            }

            public void Raise(string name)
            {
                NotifyPropertyChanged(name);
            }
        }

        [Fact]
        public void NotifierRaisesByNameOrExpressionAndRunsDependencies()
        {
            var model = new Model();
            var names = new List<string>();
            model.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            // A plain member access raises its name, but model.Name + "x" raises nothing and runs
            // no dependency, which is why Runs is 2 and not 3.
            model.NotifyPropertyChanged(() => model.Name);
            model.NotifyPropertyChanged(() => model.Name + "x");
            model.Raise("Count");
            Assert.Equal(new[] { "Name", "Count" }, names);
            Assert.Equal(2, model.Runs);

            // A throwing handler does not stop the dependency from running; the exception is
            // logged, its line starting with the exception type.
            model.PropertyChanged += (s, e) => { throw new InvalidOperationException(); };
            model.Raise("Name");
            Assert.Equal(3, model.Runs);
            Assert.Contains(Logging.Take(), line => line.StartsWith("System.InvalidOperationException"));
        }
    }
}
