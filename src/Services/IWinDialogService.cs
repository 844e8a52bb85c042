/*
 * Declares a three-value ResourceType enum and a WPF dialog service contract that shows errors,
 * exceptions, warnings and messages and asks yes/no or confirm/cancel questions answered as a
 * bool; titles are optional.
 */
using System;
using System.Windows;

namespace JALLATIX.EIVS.CoreService.Services
{
    public enum ResourceType
    {
        Skin,
        Style,
        Language
    }

    public interface IWinDialogService
    {
        Window DialogWindow { get; }
        Window DialogOwner { set; get; }
        void ShowError(string message, string title = null);
        void ShowException(Exception ex, string message, string title = null);
        void ShowWarning(string message);
        bool AskYesOrNoQuestion(string question, string caption);
        bool AskConfirmOrCancelQuestion(string question, string caption);
        void ShowMessage(string message, string caption);
    }
}
