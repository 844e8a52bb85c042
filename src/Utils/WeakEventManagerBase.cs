/*
 * Generic base for WPF weak event managers. A subclass supplies its own type as TManager and
 * attaches or detaches the source's real event in the typed StartListening and StopListening.
 * Handlers are registered through AddHandler, which wraps each one in a WeakEventListener and adds
 * it to the single manager instance for TManager. When the manager delivers an event, the listener
 * casts the arguments and calls the wrapped handler.
 */
using System;
using System.Windows;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public abstract class WeakEventManagerBase<TManager, TEventSource, TEventArgs> : WeakEventManager
        where TManager : WeakEventManagerBase<TManager, TEventSource, TEventArgs>, new()
        where TEventSource : class
        where TEventArgs : EventArgs
    {
        public static void AddHandler(TEventSource source, EventHandler<TEventArgs> handler)
        {
            // A new listener is created per call, so adding the same handler twice registers two
            // listeners.
            var listener = new WeakEventListener<TEventArgs>(handler);
            CurrentManager.ProtectedAddListener(source, listener);
        }

        protected abstract void StartListening(TEventSource source);

        protected abstract void StopListening(TEventSource source);

        protected sealed override void StartListening(object source)
        {
            // A source that is not a TEventSource reaches the typed override as null.
            StartListening(source as TEventSource);
        }

        protected sealed override void StopListening(object source)
        {
            StopListening(source as TEventSource);
        }

        /// <summary>
        /// The manager is created lazily on first use and stored through SetCurrentManager, so
        /// later calls for the same TManager find the same instance.
        /// </summary>
        protected static TManager CurrentManager
        {
            get
            {
                Type managerType = typeof(TManager);
                TManager manager = (TManager)GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new TManager();
                    SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }

    public class WeakEventListener<TEventArgs> : IWeakEventListener where TEventArgs : EventArgs
    {
        private EventHandler<TEventArgs> realHandler;

        public WeakEventListener(EventHandler<TEventArgs> handler)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            realHandler = handler;
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the manager delivers arguments of another
            // type. Returning true tells the manager that the event was handled.
            realHandler(sender, (TEventArgs)e);
            return true;
        }
    }
}
