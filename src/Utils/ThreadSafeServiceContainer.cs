/*
 * Type-keyed service registry that takes a lock on its dictionary for every access and registers
 * itself under its own type. GetOrCreateService runs the creator inside the lock, so each type is
 * created at most once. A creator that throws is logged, yields null, and registers nothing.
 * Dispose disposes every disposable service that is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class ThreadSafeServiceContainer : IServiceProvider, IDisposable
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();

        public ThreadSafeServiceContainer()
        {
            services.Add(typeof(ThreadSafeServiceContainer), this);
        }

        public object GetOrCreateService(Type type, Func<object> serviceCreator)
        {
            lock (services)
            {
                object instance;
                if (!services.TryGetValue(type, out instance))
                {
                    try
                    {
                        // This runs while the lock is held. Re-entering the container from the
                        // same thread works because the lock is reentrant.
                        instance = serviceCreator();
                    }
                    catch (Exception e)
                    {
                        LogService.Error(e);
                        return null;
                    }
                    services.Add(type, instance);
                }
                return instance;
            }
        }

        public void TryAddService(Type type, object instance)
        {
            lock (services)
            {
                // The first registration for a type wins, and later ones are ignored without
                // notice.
                if (!services.ContainsKey(type))
                    services.Add(type, instance);
            }
        }

        public object GetService(Type type)
        {
            lock (services)
            {
                object ob;
                if (services.TryGetValue(type, out ob))
                    return ob;
            }
            return null;
        }

        public void Dispose()
        {
            IDisposable[] disposableServices;
            lock (services)
            {
                // The services are copied and cleared under the lock, then disposed outside it.
                // The container is among them, but its nested Dispose call finds an empty
                // dictionary and ends at once.
                disposableServices = services.Values.OfType<IDisposable>().ToArray();
                services.Clear();
            }
            foreach (IDisposable dispService in disposableServices)
                dispService.Dispose();
        }
    }
}
