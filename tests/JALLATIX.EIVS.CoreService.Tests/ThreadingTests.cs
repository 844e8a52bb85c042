/*
 * Tests the dispatcher and thread helpers, AsyncProxy, the event helpers and IVSException. The
 * dispatcher tests record names in run order, which shows inline calls apart from queued ones and
 * from calls on another thread. Timed waits poll with upper bounds, so a slow run fails instead of
 * hanging.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using JALLATIX.EIVS.CoreService.Exceptions;
using JALLATIX.EIVS.CoreService.Extensions;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    public class ThreadingTests
    {
        public ThreadingTests()
        {
            Logging.Take();
        }

        /// <summary>
        /// A synchronous Invoke from another thread never returns under Mono, so CheckAndInvoke
        /// runs here on the dispatcher's own thread.
        /// </summary>
        [Fact]
        public void DispatcherCallsOnADispatcherThread()
        {
            Dispatcher dispatcher = null;
            var ready = new ManualResetEventSlim();
            // The thread owns the dispatcher and runs its loop. ready makes sure dispatcher is
            // assigned before it is used, and IsBackground keeps the thread from holding the
            // process open.
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                ready.Set();
                Dispatcher.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();

            var ran = new List<string>();
            var delayed = new ManualResetEventSlim();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // Queued from the test thread, so it runs on the dispatcher thread. There
            // CheckAndInvoke runs inline ("invoke" follows "begin"), while StartTask with true
            // queues behind the current callback ("task" follows "after").
            dispatcher.CheckAndBeginInvoke(() =>
            {
                ran.Add(Thread.CurrentThread == thread ? "begin" : "elsewhere");
                dispatcher.CheckAndInvoke(() => ran.Add("invoke"));
                SystemUtils.StartTask(() => ran.Add("task"), true);
                ran.Add("after");
                // Runs on the dispatcher thread after 0.3 seconds, which the elapsed check of at
                // least 250 ms confirms.
                SystemUtils.DelayExcute(() => { ran.Add(Thread.CurrentThread == thread ? "delayed" : "elsewhere"); delayed.Set(); }, 0.3, dispatcher);
            });
            Assert.True(delayed.Wait(5000));
            Assert.InRange(watch.ElapsedMilliseconds, 250, 5000);
            Assert.Equal(new[] { "begin", "invoke", "after", "task", "delayed" }, ran);
            // ExitAllFrames ends Dispatcher.Run, so the thread can finish.
            dispatcher.CheckAndBeginInvoke(Dispatcher.ExitAllFrames);
        }

        [Fact]
        public void DoEventsRunsQueuedWork()
        {
            var ran = new List<string>();
            // The test is already on the current dispatcher's thread, so this runs at once, while
            // the queued task waits for DoEvents.
            Dispatcher.CurrentDispatcher.CheckAndBeginInvoke(() => ran.Add("inline"));
            SystemUtils.StartTask(() => ran.Add("queued"), true);
            Assert.Equal(new[] { "inline" }, ran);
            SystemUtils.DoEvents();
            Assert.Equal(new[] { "inline", "queued" }, ran);
        }

        [Fact]
        public void DelayExcuteWaitsTheGivenSeconds()
        {
            var ran = new ManualResetEventSlim();
            SystemUtils.DelayExcute(ran.Set, 0.5);
            // Not yet run at 200 ms, then run well before five seconds, which brackets the
            // half-second delay.
            Assert.False(ran.Wait(200));
            Assert.True(ran.Wait(5000));
        }

        [Fact]
        public void StartTaskLogsAThrowingAction()
        {
            var done = new ManualResetEventSlim();
            // done is set before the throw so the test knows the action ran. The log line may
            // arrive later, so the test polls for it.
            SystemUtils.StartTask(() => { done.Set(); throw new InvalidOperationException("task failed"); });
            Assert.True(done.Wait(5000));
            var watch = System.Diagnostics.Stopwatch.StartNew();
            var lines = new List<string>();
            while (!lines.Any(l => l.Contains("task failed")) && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
                lines.AddRange(Logging.Take());
            }
            Assert.Contains(lines, l => l.Contains("task failed"));
        }

        [Fact]
        public void FreeSpaceOfAMountAndOfAnUnknownDrive()
        {
            Assert.True(SystemUtils.GetTotalFreeSpace("/") >= 0);
            // An unknown drive gives -1 instead of throwing.
            Assert.Equal(-1, SystemUtils.GetTotalFreeSpace("Q:\\"));
        }

        [Fact]
        public void AsyncProxyAcceptsKeepsAndTimesOut()
        {
            var calls = new List<object>();
            // A handler that returns true accepts once and is removed, so ActiveFor with 2 reaches
            // nobody.
            AsyncProxy.WaitFor("accept", c => { calls.Add(c); return true; });
            AsyncProxy.ActiveFor("accept", 1);
            AsyncProxy.ActiveFor("accept", 2);
            Assert.Equal(new object[] { 1 }, calls);

            var timedOut = new ManualResetEventSlim();
            // Returning false keeps the entry, so 3 and 4 are both delivered. After 300 ms the
            // timeout runs timedOut.Set and the entry is dropped, so 5 is ignored.
            AsyncProxy.WaitFor("keep", c => { calls.Add(c); return false; }, timedOut.Set, TimeSpan.FromMilliseconds(300));
            AsyncProxy.ActiveFor("keep", 3);
            AsyncProxy.ActiveFor("keep", 4);
            Assert.Equal(new object[] { 1, 3, 4 }, calls);
            Assert.True(timedOut.Wait(5000));
            // The entry is removed just after its timeout action returns.
            Thread.Sleep(200);
            AsyncProxy.ActiveFor("keep", 5);
            Assert.Equal(3, calls.Count);

            var timeouts = 0;
            // Four threads each register 2000 waits with a zero timeout. Each wait must time out
            // exactly once, so the counter, raised with Interlocked from concurrent callbacks,
            // must reach 8000.
            var threads = Enumerable.Range(0, 4).Select(t => new Thread(() =>
            {
                for (int i = 0; i < 2000; i++)
                    AsyncProxy.WaitFor("many", c => false, () => Interlocked.Increment(ref timeouts), TimeSpan.Zero);
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            var watch = Stopwatch.StartNew();
            while (timeouts < 8000 && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            Assert.Equal(8000, timeouts);
        }

        [Fact]
        public void DebugThreadStackLeavesTheThreadRunning()
        {
            LogService.SetLogLevel("ALL");
            var release = new ManualResetEventSlim();
            var worker = new Thread(() => release.Wait(10000));
            worker.Start();
            // Level ALL lets the dump reach the log. The worker is blocked on release and must
            // still finish once release is set.
            LogService.DebugThreadStack(worker, false);
            Assert.NotEmpty(Logging.Take());
            release.Set();
            Assert.True(worker.Join(5000));
        }

        class Source
        {
            public event EventHandler Changed;
            public event EventHandler<EventArgs> Other;
            public void Raise()
            {
                // Raise is also called with no subscribers, so RaiseEvent must accept a null
                // delegate.
                Changed.RaiseEvent(this, EventArgs.Empty);
                Other.RaiseEvent(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void RaiseAndClearEvents()
        {
            var source = new Source();
            source.Raise();
            var count = 0;
            source.Changed += (s, e) => count++;
            source.Changed += (s, e) => count++;
            source.Other += (s, e) => count += 10;
            source.Raise();
            // Two Changed handlers add 1 each and Other adds 10, giving 12. After Changed is
            // cleared only Other runs, giving 22; after every handler is cleared, count stays at
            // 22.
            Assert.Equal(12, count);

            source.ClearEventHandlers(e => e.Name == "Changed");
            source.Raise();
            Assert.Equal(22, count);
            source.ClearEventHandlers();
            source.Raise();
            Assert.Equal(22, count);
        }

        [Fact]
        public void IVSExceptionCarriesItsCode()
        {
            // An int code becomes its string. The constructor taking a message and an inner
            // exception leaves ResultCode null, which prints as empty after "ResultCode is".
            Assert.Equal("42", new IVSException(42).ResultCode);
            Assert.StartsWith("ResultCode is 999,", new IVSException("999", "failed").ToString());
            var inner = new InvalidOperationException();
            var wrapped = new IVSException("failed", inner);
            Assert.Null(wrapped.ResultCode);
            Assert.Same(inner, wrapped.InnerException);
            Assert.StartsWith("ResultCode is ,", wrapped.ToString());
            Assert.Equal("7", new IVSException("7", "m", inner).ResultCode);
        }
    }
}
