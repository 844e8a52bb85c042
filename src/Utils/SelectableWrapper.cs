/*
 * Pairs any notifying object with its own IsSelected flag so it can live in a
 * SelectableCollection. Only the wrapper's IsSelected changes are raised; the wrapped Info's own
 * events are not forwarded.
 */
using System;
using System.ComponentModel;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class SelectableWrapper<T> : ISelectable where T : INotifyPropertyChanged
    {
        private Boolean _isSelected;

        public SelectableWrapper(T info)
        {
            Info = info;
        }

        public T Info { get; private set; }

        public Boolean IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // The handler is copied to a local so that an unsubscribe between the null
                    // check and the call cannot null it.
                    var handler = _propertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("IsSelected"));
                    }
                }
            }
        }

        private event PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// This is an explicit interface implementation, so subscribing requires an
        /// INotifyPropertyChanged reference, as SelectableCollection's item handlers use.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
            }
        }
    }
}
