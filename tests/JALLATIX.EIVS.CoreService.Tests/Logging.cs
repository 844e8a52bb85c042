using System.Linq;
using log4net.Appender;
using log4net.Config;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALLATIX.EIVS.CoreService.Tests
{
    /// <summary>
    /// Sends log4net to a memory appender and installs the library's service manager, as a
    /// program does at start.
    /// </summary>
    static class Logging
    {
        static readonly MemoryAppender appender = new MemoryAppender();

        static Logging()
        {
            BasicConfigurator.Configure(appender);
            LogService.Init();
        }

        public static string[] Take()
        {
            var lines = appender.GetEvents().Select(e => e.RenderedMessage).ToArray();
            appender.Clear();
            return lines;
        }
    }
}
