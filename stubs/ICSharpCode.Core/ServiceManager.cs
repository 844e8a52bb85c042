// Stand-in for ICSharpCode.Core's ServiceManager, written from what src/ calls on it.
using System;

namespace ICSharpCode.Core.Services
{
    public abstract class ServiceManager
    {
        public static ServiceManager Instance { get; set; }

        public abstract ILoggingService LoggingService { get; }

        public abstract IMessageService MessageService { get; }

        public abstract object GetService(Type serviceType);

        public T GetService<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }
    }
}
