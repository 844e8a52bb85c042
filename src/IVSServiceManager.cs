/*
 * Wraps a caller-supplied message service, a log4net logging service and a thread-safe service
 * container behind the ServiceManager base type. The container is seeded with a
 * log4netLoggingServiceManager at construction. Any other requested type is obtained from the
 * container, with a fallback that builds the type through its public parameterless constructor.
 */
using JALLATIX.EIVS.CoreService.Utils;
using ICSharpCode.Core.Services;
using System;
using System.Collections.Concurrent;

namespace JALLATIX.EIVS.CoreService
{
    public class IVSServiceManager : ServiceManager
    {
        private log4netLoggingServiceManager loggingServiceManager;
        readonly log4netLoggingService loggingService = new log4netLoggingService();
        readonly IMessageService messageService = null;
        readonly ThreadSafeServiceContainer container = new ThreadSafeServiceContainer();

        public IVSServiceManager(IMessageService pMessageService)
        {
            this.messageService = pMessageService;
            this.loggingServiceManager = new log4netLoggingServiceManager();
            // Registered before any GetService call, so a later request for this type can be
            // answered with this instance rather than a newly built one.
            this.container.TryAddService(typeof(log4netLoggingServiceManager), this.loggingServiceManager);
        }

        public override ILoggingService LoggingService
        {
            get { return this.loggingService; }
        }

        public override IMessageService MessageService
        {
            get { return this.messageService; }
        }

        public override object GetService(Type serviceType)
        {
            // The factory lambda uses Activator.CreateInstance, which needs a public parameterless
            // constructor on serviceType and throws otherwise.
            return this.container.GetOrCreateService(serviceType, () => Activator.CreateInstance(serviceType));
        }
    }
}
