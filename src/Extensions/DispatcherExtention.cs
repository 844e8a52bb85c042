/*
 * Runs an action on a dispatcher's thread: directly if the caller already has access, otherwise
 * marshalled. CheckAndInvoke blocks until the action finishes at Normal priority.
 * CheckAndBeginInvoke returns at once and queues the action at Background priority, below input
 * and rendering.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace JALLATIX.EIVS.CoreService.Extensions
{
    public static class DispatcherExtention
    {
        public static void CheckAndInvoke(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }

        public static void CheckAndBeginInvoke(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action.Invoke();
            }
            else
            {
                dispatcher.BeginInvoke(DispatcherPriority.Background, action);
            }
        }
    }
}
