using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace JALLATIX.EIVS.CoreService.Extensions
{
    public static class EventHandlerExtension
    {
        public static bool IsModal(this Window window)
        {
            // Reads the non-public WPF field _showingAsDialog, so this depends on that field
            // existing in the running framework.
            return (bool)typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
        }

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public static void RaiseEvent(this EventHandler eventHandler,
                                            object sender, EventArgs e)
        {
            // A null delegate means there are no subscribers.
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }

        /// <summary>
        /// Raises the event.
        /// </summary>
        /// <param name="eventHandler">The event handler.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T"/> instance containing the event data.</param>
        public static void RaiseEvent<T>(this EventHandler<T> eventHandler,
                                 object sender, T e) where T : EventArgs
        {
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }

        /// <summary>
        /// Clears the event handlers.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="eventFilter">The event filter.</param>
        public static void ClearEventHandlers(this object target, Func<EventInfo, bool> eventFilter = null)
        {
            if (target == null)
                return;

            Type t = target.GetType();
            // GetEvents returns only public events.
            EventInfo[] events = t.GetEvents();
            if (eventFilter != null)
                events = events.Where(eventFilter).ToArray();
            foreach (var e in events)
            {
                // Only the declaring type's own fields are found here. A private backing field of
                // a base-class event is not returned, so that event is skipped.
                FieldInfo fi = t.GetField(e.Name,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                // Has no handlers
                if (fi == null)
                    continue;

                var handler = fi.GetValue(target) as Delegate;
                if (handler != null)
                {
                    // Each subscriber is removed through the event's own remove accessor.
                    Delegate[] invocationList = handler.GetInvocationList();
                    foreach (var handlerDelegate in invocationList)
                    {
                        e.RemoveEventHandler(target, handlerDelegate);
                    }
                }
            }
        }
    }
}
