/*
 * Static logging facade over the ServiceManager's LoggingService. Debug-level output is dropped
 * unless IsDebugEnabled is set, and SetLogLevel sets it only for level ALL. A change of that flag
 * raises LogLevelChanged. The level methods, Debug through Fatal, first run CheckUIThreadLog,
 * which warns on the captured UI thread when more than 1.5 seconds passed since the previous log
 * call there. DebugEnter and DebugLeave pair around a method: the time Enter returns is handed to
 * Leave, which logs a stack if the call took longer than 1.5 seconds. Operate writes info lines
 * prefixed with LoginName.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using ICSharpCode.Core.Services;

namespace JALLATIX.EIVS.CoreService
{
    /// <summary>
    /// 细节日志
    /// </summary>
    public class LogService
    {
        /// <summary>
        /// 性能跟踪日志
        /// </summary>
        public static Hashtable WatchList = new Hashtable();

        /// <summary>
        /// Limit for the gap between two log calls on the UI thread. A longer gap makes
        /// CheckUIThreadLog write a warning.
        /// </summary>
        private static readonly TimeSpan UIThreadLogTimeSpan = TimeSpan.FromSeconds(1.5);

        private static bool _isDebugEnabled;

        /// <summary>
        /// Delegate behind LogLevelChanged. The event accessors change it only by compare-exchange.
        /// </summary>
        private static Action<bool> logLevelChanged;

        /// <summary>
        /// Runs on whichever thread first touches LogService, so the captured dispatcher belongs to
        /// that thread until Init replaces it.
        /// </summary>
        static LogService()
        {
            if (UIDispatcher == null)
            {
                UIDispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        private static Dispatcher UIDispatcher { get; set; }

        public static void Init()
        {
            // Only acts while ServiceManager.Instance is not yet an IVSServiceManager. The thread
            // making that call becomes the one CheckUIThreadLog watches. Later calls change
            // nothing.
            if (!(ServiceManager.Instance is IVSServiceManager))
            {
                ServiceManager.Instance = new IVSServiceManager(null);
                UIDispatcher = Dispatcher.CurrentDispatcher;
            }
        }

        /// <summary>
        /// 用于调试，输出一段代码执行的时间
        /// </summary>
        /// <param name="watchKey"></param>
        public static void DebugWatch(string watchKey)
        {
            if (!IsDebugEnabled)
                return;
            if (String.IsNullOrEmpty(watchKey))
                return;
            // Calls with the same key toggle. The first starts a stopwatch and logs START. The
            // next stops it, logs the elapsed milliseconds and forgets the key. For example, two
            // calls with "load" 320 ms apart log ###load###START, then ###load### END :320.
            if (WatchList.Contains(watchKey))
            {
                var sw = WatchList[watchKey] as Stopwatch;
                if (sw != null)
                {
                    sw.Stop();
                    ServiceManager.Instance.LoggingService.Debug("###" + watchKey + "### END :" + sw.ElapsedMilliseconds);
                    WatchList.Remove(watchKey);
                }
            }
            else
            {
                var sw = new Stopwatch();
                sw.Start();
                WatchList.Add(watchKey, sw);
                ServiceManager.Instance.LoggingService.Debug("###" + watchKey + "###START");
            }
        }

        /// <summary>
        /// Time of the previous log call seen on the UI thread. It stays null until the first such
        /// call, which only records the time.
        /// </summary>
        private static DateTime? LastLogTime { get; set; }

        private static void CheckUIThreadLog()
        {
            if (!IsDebugEnabled)
                return;
            // Calls from other threads neither warn nor move LastLogTime. For example, UI-thread
            // calls at 10.0 s and 12.0 s leave a 2 s gap, which is above 1.5 s, so a warning is
            // written and the clock restarts.
            if (UIDispatcher != null && UIDispatcher.CheckAccess())
            {
                var now = DateTime.Now;
                if (!LastLogTime.HasValue)
                {
                    LastLogTime = DateTime.Now;
                }
                else
                {
                    var ts = now - LastLogTime.Value;
                    if (ts > UIThreadLogTimeSpan)
                    {
                        // Written straight to LoggingService rather than through LogService.Warn,
                        // so the warning does not run this check again.
                        ServiceManager.Instance.LoggingService.WarnFormatted("----UI thread log time over:{0}", ts);
                    }
                    LastLogTime = DateTime.Now;
                }
            }
        }

        public static void Debug(object message)
        {
            if (!IsDebugEnabled)
                return;
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Debug(message);
        }

        public static void DebugFormatted(string format, params object[] args)
        {
            if (!IsDebugEnabled)
                return;
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.DebugFormatted(format, args);
        }

        /// <summary>
        /// Logged whatever IsDebugEnabled says. The UI-thread check inside still does nothing while
        /// debug is off.
        /// </summary>
        public static void Info(object message)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Info(message);
        }

        public static void InfoFormatted(string format, params object[] args)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.InfoFormatted(format, args);
        }

        public static void Warn(object message)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Warn(message);
        }

        public static void Warn(object message, Exception exception)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Warn(message, exception);
        }

        public static void WarnFormatted(string format, params object[] args)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.WarnFormatted(format, args);
        }

        public static void Error(object message)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Error(message);
        }

        public static void Error(object message, Exception exception)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Error(message, exception);
        }

        public static void ErrorFormatted(string format, params object[] args)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.ErrorFormatted(format, args);
        }

        public static void Fatal(object message)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Fatal(message);
        }

        public static void Fatal(object message, Exception exception)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.Fatal(message, exception);
        }

        public static void FatalFormatted(string format, params object[] args)
        {
            CheckUIThreadLog();
            ServiceManager.Instance.LoggingService.FatalFormatted(format, args);
        }

        /// <summary>
        /// 不需要指定层级，默认记录堆栈6层中的5层
        /// </summary>
        /// <param name="message"></param>
        public static void DebugStack(object message)
        {
            // The two-argument form starts at its own caller, so frame 1 there is this overload.
            DebugStack(message, 6);
        }

        /// <summary>
        /// 记录堆栈
        /// </summary>
        /// <param name="message"></param>
        /// <param name="stackLevel"></param>
        public static void DebugStack(object message, int stackLevel)
        {
            if (!IsDebugEnabled)
                return;
            CheckUIThreadLog();
            var sb = new StringBuilder();
            sb.Append(message);
            if (IsDebugEnabled)
            {
                var trace = new StackTrace();
                var frames = trace.GetFrames();
                if (frames != null)
                {
                    sb.AppendLine();
                    // Frame 0 is this method, so printing starts at its caller and stops after
                    // stackLevel frames. For example, with 10 frames and stackLevel 6, frames 1 to
                    // 6 are printed. Then "..." follows, because 10 > 7 means frames were left
                    // out.
                    for (int i = 1; i < frames.Length; i++)
                    {
                        if (i > stackLevel)
                            break;
                        MethodBase mi = frames[i].GetMethod();
                        // ReflectedType is null for methods not on a type, such as dynamic
                        // methods. Then only the dot and the name are written.
                        if (mi.ReflectedType != null)
                        {
                            sb.Append(mi.ReflectedType.FullName);
                        }
                        sb.Append(".").Append(mi.Name);
                        sb.AppendLine();
                    }
                    if (frames.Length > stackLevel + 1)
                    {
                        sb.AppendLine("...");
                    }
                }
            }

            Debug(sb.ToString());
        }

        public static void SetLogLevel(string level)
        {
            ServiceManager.Instance.GetService<log4netLoggingServiceManager>().SetLogLevel(level);
			// Only ALL, in any letter case, turns debug output on. Any other name, DEBUG included,
			// turns it off, while log4net still receives the name itself.
			if(level.ToUpper() =="ALL")
            {
                IsDebugEnabled = true;
            }
            else
            {
                IsDebugEnabled = false;
            }
        }

        /// <summary>
        /// Returns the entry time, even when debug is off, so the caller can pass it to DebugLeave.
        /// </summary>
        public static DateTime DebugEnter(params object[] parameter)
        {
            CheckUIThreadLog();
            if (IsDebugEnabled)
            {

                var methodName = GetMethodName();

                string info;
                if (parameter != null)
                {
                    var pm = new StringBuilder();
                    // Each parameter is followed by a comma. For example, (5, "x") gives "Enter
                    // Ns.Type.Method,5,x,".
                    foreach (var o in parameter)
                    {
                        pm.Append(o).Append(",");
                    }
                    info = string.Format("{0} {1},{2}", "Enter", methodName, pm);
                }
                else
                {
                    info = string.Format("{0} {1}", "Enter", methodName);
                }
                Debug(info);
            }
            return DateTime.Now;
        }

        private static string GetMethodName()
        {
            string methodName;
            try
            {
                var trace = new StackTrace();
                var frames = trace.GetFrames();

                // Frame 0 is this method and frame 1 is DebugEnter or DebugLeave, so frame 2 is
                // the traced method. Any failure here is logged and a placeholder name is
                // returned.
                MethodBase mi = frames[2].GetMethod();
                methodName = string.Format("{0}.{1}",mi.ReflectedType.FullName, mi.Name);
            }
            catch (Exception ex)
            {
                Error(ex);
                methodName = "[Unknow name method]";
            }
            return methodName;
        }

        public static void DebugLeave(DateTime dtEnter, object result = null)
        {
            CheckUIThreadLog();
            if (IsDebugEnabled)
            {
                var methodName = GetMethodName();
                string info;
                if (result == null)
                {
                    info = string.Format("{0} {1}", "Leave", methodName);
                }
                else
                {
                    info = string.Format("{0} {1},{2}", "Leave", methodName, result);
                }
                Debug(info);
                // Uses the same fixed 1.5-second limit. A slower call logs a stack trace through
                // DebugStack.
                DebugTimeOver(dtEnter, DateTime.Now, TimeSpan.FromSeconds(1.5), methodName);
            }
        }

        public static void DebugTimeOver(DateTime dt1, DateTime dt2, TimeSpan timeSpan, string text )
        {
            if (IsDebugEnabled)
            {
                if ((dt2- dt1) > timeSpan)
                {
                    DebugStack(string.Format("------{0} time over:{1}", text, (dt2-dt1)));
                }
            }
        }

        public static event Action<bool> LogLevelChanged
        {
            add
            {
                Action<bool> oldValue;
                Action<bool> tempValue = logLevelChanged;
                // Lock-free add. The new delegate is stored only if the field still holds the one
                // read. If another thread changed it meanwhile, CompareExchange returns the newer
                // value and the loop retries from there.
                do
                {
                    oldValue = tempValue;
                    var newValue = (Action<bool>)Delegate.Combine(oldValue, value);
                    tempValue = Interlocked.CompareExchange(ref logLevelChanged, newValue, oldValue);
                } while (tempValue != oldValue);
            }
            remove
            {
                Action<bool> oldValue;
                Action<bool> tempValue = logLevelChanged;
                // Same retry loop with Delegate.Remove. Removing a handler that was never added
                // leaves the list as it was.
                do
                {
                    oldValue = tempValue;
                    var newValue = (Action<bool>)Delegate.Remove(oldValue, value);
                    tempValue = Interlocked.CompareExchange(ref logLevelChanged, newValue, oldValue);
                } while (tempValue != oldValue);
            }
        }

        public static bool IsDebugEnabled
        {
            get
            {
                return _isDebugEnabled;
            }
            set
            {
                // Handlers run only on a real change, on the thread setting the value. Setting the
                // same value again raises nothing.
                if (_isDebugEnabled == value)
                    return;
                _isDebugEnabled = value;
                // Copied to a local so a concurrent remove cannot empty the field between the null
                // check and the call.
                var handler = logLevelChanged;
                if (handler != null)
                {
                    handler(value);
                }
            }
        }

        public static void DebugThreadStack(Thread thread, bool needFileInfo)
        {
            if (IsDebugEnabled)
            {
                try
                {
                    // Taking a stack trace of another thread needs that thread suspended. It must
                    // not be the current thread, which would stop here and never resume. Resume is
                    // called on both paths so the thread is not left suspended, but only on a
                    // thread that was suspended: one that is not running cannot be resumed.
                    thread.Suspend();
                    var trace = new StackTrace(thread, needFileInfo);
                    var frames = trace.GetFrames();
                    var sb = new StringBuilder();
                    if (frames != null)
                    {
                        sb.AppendLine();
                        // Starts at 1, leaving out the top frame of the suspended thread.
                        for (int i = 1; i < frames.Length; i++)
                        {
                            MethodBase mi = frames[i].GetMethod();
                            sb.Append(mi.ReflectedType.FullName).Append(".").Append(mi.Name);
                            sb.AppendLine();
                        }
                    }
                    Debug(sb.ToString());
                    thread.Resume();
                }
                catch (Exception ex)
                {
                    Debug(ex.Message);
                    if ((thread.ThreadState & (System.Threading.ThreadState.Suspended | System.Threading.ThreadState.SuspendRequested)) != 0)
                        thread.Resume();
                }
            }
        }

        /// <summary>
        /// Calls are left out of builds without the DEBUG symbol. This method also ignores
        /// IsDebugEnabled and skips the UI-thread check.
        /// </summary>
        [Conditional("DEBUG")]
        public static void LogForDebug(string message)
        {
	        ServiceManager.Instance.LoggingService.Debug(message);
        }

		#region 操作日志:

        /// <summary>
        /// One static value shared by all threads, written at the start of every Operate line.
        /// </summary>
        public static string LoginName { get; set; }

        public static void Operate(string msg)
        {
            // For example, LoginName "u1" with msg "open" logs "u1|open" at info level. A null
            // LoginName gives "|open".
            LogService.InfoFormatted("{0}|{1}", LoginName, msg);
        }

        public static void OperateFormatted(string msg, params object[] msgParams)
        {
            // Formatted once here. Operate passes the result as an argument, so any braces in it
            // are written as they are.
            LogService.Operate(string.Format(msg, msgParams));
        }

		#endregion

	}
}
