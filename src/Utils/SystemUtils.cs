/*
 * Windows and WPF helpers. They cover CPU sampling switched off by an IgnoreCPU app setting,
 * power-state calls, pumping or delaying dispatcher work, drive free space, the device transform,
 * and tree walks. GlobalCPUPercent is the only instance member: once a read throws, it latches a
 * flag and returns 0 from then on. The tree helpers use an explicit stack instead of recursion, so
 * they walk depth-first and expand the most recently pushed node first. None of them keeps a
 * visited set, so their inputs must be trees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Diagnostics;
using System.Configuration;
using System.Security.Permissions;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class SystemUtils
    {
        /// <summary>
        /// The setting is read from appSettings once and cached in ignoreCPU. A missing or
        /// unparsable value counts as false.
        /// </summary>
        public bool IgnoreCPU
        {
            get
            {
                if (ignoreCPU == null)
                {
                    ignoreCPU = false;
                    if (System.Configuration.ConfigurationSettings.AppSettings["IgnoreCPU"] != null)
                    {
                        bool value;
                        if (bool.TryParse(System.Configuration.ConfigurationSettings.AppSettings["IgnoreCPU"], out value))
                        {
                            ignoreCPU = value;
                        }

                    }

                }
                return ignoreCPU.Value;
            }
        }

        /// <summary>
        /// This stays null until IgnoreCPU first runs, which lets the configuration lookup happen
        /// only once per instance.
        /// </summary>
        bool? ignoreCPU = null;

        PerformanceCounter cpuPerformance;

        /// <summary>
        /// Once true, GlobalCPUPercent stops calling CPU.GetCpuPercent and returns 0 for the rest
        /// of this instance's life. Nothing in this class resets it.
        /// </summary>
        bool isexceptionwhenreadcpu = false;
        /// <summary>
        /// Returns 0 when configuration disables the reading, when an earlier read failed, or when
        /// this read throws. Every exception is logged and sets the failure flag.
        /// </summary>
        public decimal GlobalCPUPercent()
        {
            try
            {
                if (!isexceptionwhenreadcpu)
                {
                    if (!IgnoreCPU)
                    {
                        return CPU.GetCpuPercent();
                    }
                }
                return 0m;
            }
            catch (System.InvalidOperationException iex)
            {
                LogService.Error(iex);

                isexceptionwhenreadcpu = true;
                return 0m;
            }
            catch (NullReferenceException nex)
            {
                LogService.Error("get globalcpupercent nullreference error recreate cpuperformance object");
                LogService.Error(nex);
                if (null != cpuPerformance)
                    cpuPerformance.Dispose();
                cpuPerformance = null;
                isexceptionwhenreadcpu = true;
                return 0m;
            }
            catch (Exception ex)
            {
                isexceptionwhenreadcpu = true;
                LogService.Error(ex);
                return 0m;
            }
        }

        /// <summary>
        /// These calls fill the caller's struct by reference, so the struct layout must match what
        /// the Win32 function expects.
        /// </summary>
        [DllImport("kernel32")]
        public static extern void GlobalMemoryStatus(ref MemoryInfo memInfo);

        [DllImport("kernel32")]
        public static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx memInfo);

        /// <summary>
        /// The Win32 call returns the previous state, or zero on failure. The wrappers below ignore
        /// that result.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint SetThreadExecutionState(ExecutionFlag flags);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(UInt32 uiAction, bool uiParam, ref bool pvParam, UInt32 fWinIni);

       
        /// <summary>
        /// Passes the Continus flag together with System, and with Display when asked. ResotreSleep
        /// later passes Continus alone. SetThreadExecutionState applies to the calling thread, so
        /// the paired calls belong on the same thread.
        /// </summary>
        public static void PreventSleep(bool includeDisplay = false)
        {
            if (includeDisplay)
                SetThreadExecutionState(ExecutionFlag.System | ExecutionFlag.Display | ExecutionFlag.Continus);
            else
                SetThreadExecutionState(ExecutionFlag.System | ExecutionFlag.Continus);
        }

        /// <summary>
        /// Passes only Continus, clearing the System and Display requirements that PreventSleep set
        /// on the calling thread.
        /// </summary>
        public static void ResotreSleep()
        {
            SetThreadExecutionState(ExecutionFlag.Continus);
        }


        /// <summary>
        /// 重置系统计时器
        /// </summary>
        /// <param name="includeDisplay"></param>
        public static void ResetSleepTimer(bool includeDisplay = false)
        {
            // Unlike PreventSleep, these flags are passed without Continus.
            if (includeDisplay)
                SetThreadExecutionState(ExecutionFlag.System | ExecutionFlag.Display);
            else
                SetThreadExecutionState(ExecutionFlag.System);
        }

        /// <summary>
        /// 强制UI刷新
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            // Pushes a nested dispatcher frame and queues ExitFrames at Background priority.
            // Operations already queued at higher priority, such as layout and render, run before
            // the frame ends and the call returns.
            DispatcherFrame f = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                  new DispatcherOperationCallback(ExitFrames), f);
            // PushFrame throws InvalidOperationException when the dispatcher has shut down or its
            // processing is disabled. The exception is swallowed, so the call returns without
            // pumping.
            try
            {
                Dispatcher.PushFrame(f);
            }
            catch (InvalidOperationException)
            { 
            
            }
        }

        /// <summary>
        /// Setting Continue to false makes the pending PushFrame return. The returned value is
        /// unused.
        /// </summary>
        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }


        /// <summary>
        /// Returns the drive's total free space in mebibytes, dropping any remainder, so 5368709120
        /// bytes gives 5120. Returns -1 when no ready drive matches. The name must equal
        /// DriveInfo.Name exactly, for example "C:\" with its trailing backslash.
        /// </summary>
        public static long GetTotalFreeSpace(string driveName)
        {
            System.IO.DriveInfo[] drives = DriveInfo.GetDrives();


            foreach (DriveInfo drive in drives)
            {
                if (drive.IsReady && drive.Name == driveName)
                {
                    return drive.TotalFreeSpace / 1024 / 1024;
                }
            }

            return -1;
        }

        /// <summary>
        /// Runs the action once on the given dispatcher's thread after the delay. The timer stops
        /// before the action runs, so an exception thrown by the action cannot lead to another
        /// tick.
        /// </summary>
        public static void DelayExcute(Action action, double second, Dispatcher dispatcher)
        {
            System.Windows.Threading.DispatcherTimer delayTimer = new DispatcherTimer(DispatcherPriority.Normal, dispatcher);
            delayTimer.Interval = TimeSpan.FromSeconds(second);
            delayTimer.Tick += new EventHandler(delegate(object s, EventArgs e)
            {
                delayTimer.Stop();
                action();
            });
            delayTimer.Start();
        }



        /// <summary>
        /// Runs the action once after the given number of seconds; unlike the dispatcher overload,
        /// it runs on a thread-pool thread.
        /// </summary>
        public static void DelayExcute(Action action, double second)
        {
            System.Timers.Timer delayTimer = new System.Timers.Timer();
            // Interval is in milliseconds, so 1.5 seconds becomes 1500. A zero or negative delay
            // makes the Interval setter throw ArgumentException.
            delayTimer.Interval = second * 1000;
            delayTimer.Elapsed += new System.Timers.ElapsedEventHandler(delegate(object s, System.Timers.ElapsedEventArgs e)
            {
                // The timer auto-resets by default, so it is stopped first. It is disposed only
                // after the action returns.
                delayTimer.Stop();
                action();
                delayTimer.Dispose();
            });
            delayTimer.Start();
        }

        /// <summary>
        /// 异步执行操作而不阻塞UI线程
        /// </summary>
        /// <param name="action">要操作的Action</param>
        /// <param name="sameDispatcher">是否在相同的Dispatcher上进行而不是在线程池里面进行</param>
        public static void StartTask(Action action, bool sameDispatcher = false)
        {
            // The wrapper logs any exception from the action instead of letting it reach the
            // dispatcher or leave a faulted task.
            Action task = () =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception taskEx)
                    {
                        LogService.Error(taskEx);
                    }
                };

            if (sameDispatcher)
            {
                // CurrentDispatcher belongs to the calling thread, so the work is queued on the
                // caller's own thread. On a thread without a dispatcher, one is created that may
                // never run.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, task);
            }
            else
            {
                new Task(task).Start();
            }
        }

        /// <summary>
        /// Returns the visual's device transform, for example a scale of 1.5 at 144 DPI. It returns
        /// the identity matrix when the visual has no presentation source or composition target.
        /// </summary>
        public static Matrix GetMatrix(Visual visual)
        {
            Matrix matrix = new Matrix();

            PresentationSource source = PresentationSource.FromVisual(visual);
            if (source != null)
            {
                if (source.CompositionTarget != null)
                {
                    matrix = source.CompositionTarget.TransformToDevice;
                }
            }

            return matrix;
        }

        public static int RecursionAction<T>(IEnumerable<T> collection,
            Func<T, IEnumerable<T>> childrenFunc,
                Func<T, bool> canGetChildFunc,
            Action<T> action)
        {
            // The Action is adapted to the Func overload by always returning true, so expansion
            // then depends only on canGetChildFunc.
            return RecursionAction(collection, childrenFunc, canGetChildFunc, new Func<T, bool>(p =>
                {
                    action(p);
                    return true;
                }));
        }

        /// <param name="action">根据当前t决定下一步做什么,返回true继续下钻false则停止</param>
        public static int RecursionAction<T>(IEnumerable<T> collection,
            Func<T, IEnumerable<T>> childrenFunc,
                Func<T, bool> canGetChildFunc,
            Func<T, bool> action)
        {
            // Action runs on each node when it is first reached. The node is pushed for expansion
            // only if action returns true and canGetChildFunc, when given, also agrees.
            Stack<T> stack = new Stack<T>();
            int operCount = 0;

            foreach (var item in collection)
            {
                if (action(item))
                {
                    if (canGetChildFunc == null || canGetChildFunc(item))
                        stack.Push(item);
                }


                // Counts every node that action was called on, expanded or not. Two top-level
                // items, one of them with three children, give 5.
                operCount++;
            }

            while (stack.Count > 0)
            {
                var item = stack.Pop();

                // A null result from childrenFunc is treated as no children.
                var children = childrenFunc(item);

                if (children != null)
                {
                    foreach (var i in children)
                    {
                        if (action(i))
                        {
                            if (canGetChildFunc == null || canGetChildFunc(i))
                                stack.Push(i);
                        }
                        operCount++;
                    }
                }
            }

            return operCount;
        }

        public static IEnumerable<T> GetChilrenRecursion<T>(IEnumerable<T> collection,
             Func<T, IEnumerable<T>> childrenFunc,
             Func<T, bool> filterFunc)
        {
            // This is an iterator, so nothing runs until enumeration. All top-level items that
            // pass the filter are yielded first, then descendants. The filter limits only what is
            // yielded; every node is still expanded.
            Stack<T> stack = new Stack<T>();
            foreach (var t in collection)
            {
                if (filterFunc == null || filterFunc(t))
                {
                    yield return t;
                }
                stack.Push(t);
            }

            while (stack.Count > 0)
            {
                var item = stack.Pop();

                var children = childrenFunc(item);

                if (children != null)
                {
                    var enumerator = children.GetEnumerator();

                    while (enumerator.MoveNext())
                    {
                        var t = enumerator.Current;
                        if (filterFunc == null || filterFunc(t))
                        {
                            yield return t;
                        }
                        stack.Push(t);
                    }
                }
            }

        }

        public static IEnumerable<TChild> GetChilrenRecursion<T, TChild>(IEnumerable<T> collection,
             Func<T, IEnumerable<T>> childrenFunc,
             Func<TChild, bool> filterFunc) where T : class where TChild : class
        {
            // Walks the tree the same way over T but yields only nodes that convert to TChild with
            // `as` and pass filterFunc. Nodes of other types are still expanded.
            Stack<T> stack = new Stack<T>();
            TChild t;
            foreach (var obj in collection)
            {
                t = obj as TChild;
                if (t != null && (filterFunc == null || filterFunc(t)))
                {
                    yield return t;
                }
                stack.Push(obj);
            }

            while (stack.Count > 0)
            {
                var item = stack.Pop();

                var children = childrenFunc(item);

                if (children != null)
                {
                    var enumerator = children.GetEnumerator();


                    while (enumerator.MoveNext())
                    {
                        var obj = enumerator.Current;
                        t = obj as TChild;
                        if (t != null && (filterFunc == null || filterFunc(t)))
                        {
                            yield return t;
                        }
                        stack.Push(obj);
                    }
                }
            }

        }

        /// <summary>
        /// 判断是否chlid是否能在root树形中找到
        /// </summary>
        /// <typeparam name="TRoot">root类型</typeparam>
        /// <typeparam name="TChild">child类型</typeparam>
        public static bool CheckParentRecursion<TRoot, TChild>(TRoot root, TChild child, Func<TChild, TChild> getParentFunc, Func<TRoot, TChild, bool> checkEqual) where TChild : class
        {
            // Compares the child and then each ancestor with root until the parent is null. For a
            // chain c, b, a with root a, it checks c, then b, then a, and returns true.
            if (checkEqual(root, child))
                return true;

            var parent = getParentFunc(child);

            while (parent != null)
            {
                if (checkEqual(root, parent))
                    return true;

                parent = getParentFunc(parent);
            }

            return false;
        }





        public static void AntiRecursive<T, T1>(T root, Func<T, IEnumerable<T1>> childrenFunc,
            Func<T, T1, T> func)
        {
            // Each child value, paired with its parent, is mapped by func into a new T. That new T
            // is pushed and expanded in turn, so child values may be of a different type than the
            // nodes.
            Stack<T> stack = new Stack<T>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                var item = stack.Pop();

                var children = childrenFunc(item);

                if (children != null)
                {
                    foreach (var i in children)
                    {
                        var expectItem = func(item, i);

                        stack.Push(expectItem);
                    }
                }
            }
        }

        public static T AntiRecursiveFind<T>(T root, Func<T, IEnumerable<T>> childrenFunc,
              Predicate<T> filter)
        {
            // Depth-first search that returns the first node satisfying filter, root included, or
            // default(T) if none does. Its result is enumerated directly, so childrenFunc must not
            // return null here.
            var stack = new Stack<T>();

            stack.Push(root);


            while (stack.Count > 0)
            {
                var parent = stack.Pop();

                if (filter(parent))
                    return parent;

                var children = childrenFunc(parent);

                foreach (var item in children)
                {
                    stack.Push(item);
                }
            }
            return default(T);
        }

        public static void AntiRecursive<T>(T root, Func<T, IEnumerable<T>> childrenFunc, Action<T> action)
        {
            // Visits root and every descendant. Action runs before the node's children are read,
            // so it can change them. A null action just walks the tree.
            Stack<T> stack = new Stack<T>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                var item = stack.Pop();

                if (action != null)
                {
                    action(item);
                }

                var children = childrenFunc(item);

                if (children != null)
                {
                    foreach (var i in children)
                    {
                        stack.Push(i);
                    }
                }

            }
        }
    }
}
