/*
 * A selectable base object that raises PropertyChanged for IsSelected only when the value actually
 * changes, which is what SelectableCollection listens for.
 */
using System;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class SelectableInfo : PropertyChangedNotifier, ISelectable
    {
        private Boolean _isSelected;

        public Boolean IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    this.NotifyPropertyChanged(() => IsSelected);
                }
            }
        }
    }
}
