/*
 * Samples system-wide CPU usage as a whole percent from the Windows GetSystemTimes counters. The
 * static constructor records a baseline, waits, takes a first reading, then a timer recomputes the
 * value every second, caches it for GetCpuPercent and enqueues it into Values.
 */
using System.Runtime.InteropServices;
using System.Threading;

namespace JALLATIX.EIVS.CoreService.Utils
{
    public class CPU
    {
        /// <summary>
        /// Counters from the previous reading; InternalGetCpuPercent measures against them and then
        /// replaces them, so the timer and any other caller share one baseline.
        /// </summary>
        private static FileTime _preidleTime, _prekernelTime, _preuserTime;
        private static int _cpuValue;
        public static readonly FixedSizedQueue<int> Values;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetSystemTimes(out FileTime lpIdleTime, out FileTime lpKernelTime,
            out FileTime lpUserTime);

        private static long FileTimeDifference(FileTime time1, FileTime time2)
        {
            // Joins the two 32-bit halves into one 64-bit tick count; the result is time2 minus
            // time1.
            long a = ((long)time1.HighDateTime << 32) | time1.LowDateTime;
            long b = ((long)time2.HighDateTime << 32) | time2.LowDateTime;
            return (b - a);
        }

        /// <summary>
        /// 初始化CPU采集器
        /// </summary>
        static CPU()
        {
            Values = new FixedSizedQueue<int>(20);

            GetSystemTimes(out _preidleTime, out _prekernelTime, out _preuserTime);
            // Lets the first reading cover a real interval instead of almost no ticks.
            Thread.Sleep(250);
            _cpuValue = InternalGetCpuPercent();
            var timer = new System.Timers.Timer {Interval = 1000};
            timer.Elapsed += (sender, args) =>
            {
                _cpuValue = InternalGetCpuPercent();
                Values.Enqueue(_cpuValue);
            }; 
            timer.Start();
        }

        public static int GetCpuPercent()
        {
            return _cpuValue;
        }

        internal static int InternalGetCpuPercent()
        {
            while (true)
            {
                FileTime idleTime, kernelTime, userTime;
                GetSystemTimes(out idleTime, out kernelTime, out userTime);

                long idle = FileTimeDifference(_preidleTime, idleTime);
                long kernel = FileTimeDifference(_prekernelTime, kernelTime);
                long user = FileTimeDifference(_preuserTime, userTime);

                _preidleTime = idleTime;
                _prekernelTime = kernelTime;
                _preuserTime = userTime;

                // No ticks passed since the last reading, so the loop reads again instead of
                // dividing by zero.
                if ((kernel + user) == 0)
                {
                    continue;
                }

                // Kernel time from GetSystemTimes includes idle time, so busy time is kernel plus
                // user minus idle: kernel 600, user 200, idle 400 gives (800 - 400) * 100 / 800 =
                // 50.
                var usage = (kernel + user - idle)*100/(kernel + user);
                if (usage > 100 || usage < 0)
                {
                    continue;
                }
                else
                {
                    return (int)usage;
                }
            }
        }
    }
}
