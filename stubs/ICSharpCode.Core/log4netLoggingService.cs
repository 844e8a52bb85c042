// Stand-in for ICSharpCode.Core's log4netLoggingService: hands each call to a log4net ILog.
using System;
using log4net;

namespace ICSharpCode.Core.Services
{
    public class log4netLoggingService : ILoggingService
    {
        readonly ILog log = LogManager.GetLogger(typeof(log4netLoggingService));

        public void Debug(object message) { log.Debug(message); }
        public void DebugFormatted(string format, params object[] args) { log.DebugFormat(format, args); }
        public void Info(object message) { log.Info(message); }
        public void InfoFormatted(string format, params object[] args) { log.InfoFormat(format, args); }
        public void Warn(object message) { log.Warn(message); }
        public void Warn(object message, Exception exception) { log.Warn(message, exception); }
        public void WarnFormatted(string format, params object[] args) { log.WarnFormat(format, args); }
        public void Error(object message) { log.Error(message); }
        public void Error(object message, Exception exception) { log.Error(message, exception); }
        public void ErrorFormatted(string format, params object[] args) { log.ErrorFormat(format, args); }
        public void Fatal(object message) { log.Fatal(message); }
        public void Fatal(object message, Exception exception) { log.Fatal(message, exception); }
        public void FatalFormatted(string format, params object[] args) { log.FatalFormat(format, args); }
    }
}
