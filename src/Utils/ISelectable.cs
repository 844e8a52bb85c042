/*
 * Contract for a change-notifying item carrying a settable selection flag.
 */
using System.ComponentModel;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public interface ISelectable : INotifyPropertyChanged
    {
        bool IsSelected { get; set; }
    }
}
