/*
 * Checks LogService against log4net output captured through Logging. Init installs an
 * IVSServiceManager, SetLogLevel moves the repository threshold and the debug flag and raises
 * LogLevelChanged, and Operate prefixes the login name. The Debug helpers are shown timing named
 * spans and naming the calling method. The file also covers creating a service once per type, a
 * container that skips failed factories and disposes what it holds, and the singleton manager. All
 * tests share static log state, and Logging's assembly setting runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ICSharpCode.Core.Services;
using JALLATIX.EIVS.CoreService.Utils;
using log4net;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class LogServiceTests
    {
        public LogServiceTests()
        {
            Logging.Take();
        }

        [Fact]
        public void InitInstallsTheServiceManager()
        {
            // Logging's static setup already called LogService.Init when the constructor touched
            // it.
            Assert.IsType<IVSServiceManager>(ServiceManager.Instance);
            LogService.Info("hello");
            LogService.Error("bad");
            LogService.ErrorFormatted("bad {0}", 2);
            Assert.Equal(new[] { "hello", "bad", "bad 2" }, Logging.Take());
        }

        [Fact]
        public void SetLogLevelSwitchesDebugAndThreshold()
        {
            // Set before the handler is attached, so only the two later switches are recorded.
            LogService.SetLogLevel("INFO");
            var seen = new List<bool>();
            System.Action<bool> handler = seen.Add;
            LogService.LogLevelChanged += handler;
            try
            {
                // The name is not case-sensitive: "all" gives the ALL threshold and turns debug
                // on.
                LogService.SetLogLevel("all");
                Assert.True(LogService.IsDebugEnabled);
                Assert.Equal("ALL", LogManager.GetRepository().Threshold.Name);
                LogService.Debug("shown");

                // DEBUG sets that threshold but turns IsDebugEnabled off, so Debug and
                // DebugFormatted write nothing; only ALL enables them.
                LogService.SetLogLevel("DEBUG");
                Assert.False(LogService.IsDebugEnabled);
                Assert.Equal("DEBUG", LogManager.GetRepository().Threshold.Name);
                LogService.Debug("dropped");
                LogService.DebugFormatted("dropped {0}", 1);

                // Each change hands the handler the new debug flag.
                Assert.Equal(new[] { true, false }, seen);
                Assert.Equal(new[] { "shown" }, Logging.Take());
            }
            finally
            {
                LogService.LogLevelChanged -= handler;
                // Restores ALL so that later tests see their debug lines.
                LogService.SetLogLevel("ALL");
            }
        }

        [Fact]
        public void OperateWritesLoginNameAndMessage()
        {
            // Each Operate line is the login name, '|', then the message.
            LogService.LoginName = "u1";
            LogService.Operate("Open file");
            LogService.OperateFormatted("Close {0}", "file");
            Assert.Equal(new[] { "u1|Open file", "u1|Close file" }, Logging.Take());
        }

        [Fact]
        public void DebugWatchLogsStartAndEnd()
        {
            LogService.SetLogLevel("ALL");
            // The first call with a name logs START and keeps the name in WatchList; the second
            // logs END with the elapsed time and removes the name.
            LogService.DebugWatch("load");
            LogService.DebugWatch("load");
            var lines = Logging.Take();
            Assert.Equal("###load###START", lines[0]);
            Assert.StartsWith("###load### END :", lines[1]);
            Assert.False(LogService.WatchList.Contains("load"));
        }

        [Fact]
        public void DebugEnterLeaveAndStackNameTheCaller()
        {
            LogService.SetLogLevel("ALL");
            // Writes Enter, the caller's full method name and each argument followed by a comma,
            // and returns a DateTime that DebugLeave takes as the start.
            var entered = LogService.DebugEnter(1, "a");
            // With a start two seconds earlier, a Leave line is followed by a time over line with
            // the elapsed span.
            LogService.DebugLeave(entered.AddSeconds(-2), "done");
            // A depth of 1 gives the calling method alone, followed by "...".
            LogService.DebugStack("here", 1);
            var lines = Logging.Take();
            var method = typeof(LogServiceTests).FullName + ".DebugEnterLeaveAndStackNameTheCaller";
            Assert.Equal("Enter " + method + ",1,a,", lines[0]);
            Assert.Equal("Leave " + method + ",done", lines[1]);
            Assert.StartsWith("------" + method + " time over:00:00:0", lines[2]);
            Assert.Equal("here" + Environment.NewLine + method + Environment.NewLine + "..." + Environment.NewLine, lines[3]);

            // Below ALL, the enter and watch helpers log nothing.
            LogService.SetLogLevel("INFO");
            LogService.DebugEnter();
            LogService.DebugWatch("off");
            Assert.Empty(Logging.Take());
        }

        [Fact]
        public void ServiceManagerCreatesATypeOnce()
        {
            // The manager creates the type on first request and returns that instance afterwards,
            // asked by generic or by Type.
            var first = ServiceManager.Instance.GetService<List<int>>();
            Assert.NotNull(first);
            Assert.Same(first, ServiceManager.Instance.GetService(typeof(List<int>)));
        }

        [Fact]
        public void ServiceContainerSkipsFailedCreationAndDisposesServices()
        {
            var container = new ThreadSafeServiceContainer();
            // A factory that throws leaves nothing registered, and the call returns null instead
            // of passing the exception on.
            Assert.Null(container.GetOrCreateService(typeof(Timer), () => { throw new System.InvalidOperationException(); }));
            Assert.Null(container.GetService(typeof(Timer)));

            var stream = new System.IO.MemoryStream();
            Assert.Same(stream, container.GetOrCreateService(typeof(System.IO.MemoryStream), () => stream));
            // Once a service of that type exists, a second factory is ignored.
            Assert.Same(stream, container.GetOrCreateService(typeof(System.IO.MemoryStream), () => new System.IO.MemoryStream()));
            // Disposing the container disposes its services, closing the stream, and empties it.
            container.Dispose();
            Assert.False(stream.CanRead);
            Assert.Null(container.GetService(typeof(System.IO.MemoryStream)));
        }

        [Fact]
        public void SingletonManagerGivesOneInstancePerType()
        {
            // The first call creates the StringBuilder from "x"; a call without arguments returns
            // that same instance, and another type gets its own.
            var a = IVSMessageSingletonManager.GetInstance<System.Text.StringBuilder>("x");
            Assert.Same(a, IVSMessageSingletonManager.GetInstance<System.Text.StringBuilder>());
            Assert.Equal("x", a.ToString());
            Assert.NotSame(a, IVSMessageSingletonManager.GetInstance<TypeMessenger>());
        }
    }
}
