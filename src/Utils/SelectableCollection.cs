/*
 * Keeps a three-state "select all" flag in step with the IsSelected values of its items. Setting
 * IsSelectAll pushes the value down to every item while a Locker is held, which stops each item's
 * change from recomputing the flag. Any item IsSelected change or collection change recomputes the
 * flag from the item counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class SelectableCollection<T> : ObservableCollection<T> where T : ISelectable
    {
        /// <summary>
        /// true means all items are selected, false means none, and null means some.
        /// </summary>
        private Boolean? _isSelectAll;
        private readonly Locker _outerSetting = new Locker();

        public Boolean? IsSelectAll
        {
            get { return _isSelectAll; }
            set
            {
                if (_isSelectAll == value)
                {
                    return;
                }
                // While locked, the items follow the flag and their changes do not recompute it,
                // so an outside set is not overwritten mid-update.
                using (Scope.Lock(_outerSetting))
                {
                    // Setting null, the partial state, counts as false: every item is deselected
                    // and the flag becomes false.
                    var newIsSelectAll = (value == true);
                    foreach (var item in this)
                        item.IsSelected = newIsSelectAll;
                    _isSelectAll = newIsSelectAll;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsSelectAll"));
                }
            }
        }

        protected override void InsertItem(Int32 index, T item)
        {
            base.InsertItem(index, item);
            // Removing before adding keeps a single subscription if the same item is inserted more
            // than once.
            item.PropertyChanged -= ItemPropertyChanged;
            item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void SetItem(Int32 index, T item)
        {
            base.SetItem(index, item);
            // A replacing item is followed as an inserted one is.
            item.PropertyChanged -= ItemPropertyChanged;
            item.PropertyChanged += ItemPropertyChanged;
        }

        /// <summary>
        /// This runs for adds, removes, moves, replaces and resets, so the flag follows the
        /// collection's membership as well as its selections.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            ComputeSelectAll();
        }

        private void ItemPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                ComputeSelectAll();
            }
        }

        private void ComputeSelectAll()
        {
            if (_outerSetting.IsLocked)
                return;
            var selectedCount = this.Count(p => p.IsSelected);
            Boolean? newIsSelectAll;
            // An empty collection has 0 of 0 items selected, so the flag becomes true. With 3
            // items and 1 selected, the flag becomes null.
            if (selectedCount == this.Count)
            {
                // All
                newIsSelectAll = true;
            }
            else if (selectedCount == 0)
            {
                // None
                newIsSelectAll = false;
            }
            else
            {
                // Partial
                newIsSelectAll = null;
            }
            if (_isSelectAll == newIsSelectAll)
            {
                return;
            }
            _isSelectAll = newIsSelectAll;
            this.OnPropertyChanged(new PropertyChangedEventArgs("IsSelectAll"));
        }

        /// <summary>
        /// Each Add raises its own collection notification and recompute. A null or empty list does
        /// nothing.
        /// </summary>
        public void AddRange(IList<T> collection)
        {
            if (collection == null || collection.Count == 0)
            {
            }
            else
            {
                foreach (T item in collection)
                {
                    Add(item);
                }
                ComputeSelectAll();
            }
        }
    }

    /// <summary>
    /// A boolean flag with change notification, used to suppress the recompute while IsSelectAll is
    /// being applied.
    /// </summary>
    public class Locker : PropertyChangedNotifier
    {
        
        private Boolean _isLocked;

        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                if (_isLocked == value)
                {
                    return;
                }
                _isLocked = value;
                this.NotifyPropertyChanged(() => IsLocked);
            }
        }
    }

    /// <summary>
    /// Sets the Locker when created and clears it when disposed. Locks do not nest, so disposing an
    /// inner scope clears the flag for an outer one as well.
    /// </summary>
    public class Scope : IDisposable
    {
        private readonly Locker _flag;

        public Scope(Locker flag)
        {
            _flag = flag;
            _flag.IsLocked = true;
        }

        void IDisposable.Dispose()
        {
            _flag.IsLocked = false;
        }

        public static Scope Lock(Locker locker)
        {
            return new Scope(locker);
        }
    }
}
