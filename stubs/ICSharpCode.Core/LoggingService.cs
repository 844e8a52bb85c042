// Stand-in for ICSharpCode.Core's static LoggingService: the call src/ makes, through ServiceManager.Instance.
using ICSharpCode.Core.Services;

namespace ICSharpCode.Core
{
    public static class LoggingService
    {
        public static void Info(object message)
        {
            ServiceManager.Instance.LoggingService.Info(message);
        }
    }
}
