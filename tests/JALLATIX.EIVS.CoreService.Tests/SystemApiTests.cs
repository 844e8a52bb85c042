/*
 * Checks the system helpers against live readings. CPU samples are taken while a thread spins,
 * physical memory is compared with /proc/meminfo, and the thread execution state is read back
 * after each sleep helper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using JALLATIX.EIVS.CoreService.Utils;
using Xunit;

namespace JALLATIX.EIVS.CoreService.Tests
{
    /// <summary>
    /// The Windows calls run through the stand-in in stubs/win32.
    /// </summary>
    public class SystemApiTests
    {
        public SystemApiTests()
        {
            // Drains the log left by earlier tests; xUnit creates a new instance for each test, so
            // each test starts with an empty log.
            Logging.Take();
        }

        [Fact]
        public void CpuReadingsFollowABusyThread()
        {
            var stop = false;
            // Spins until stop is set, keeping one core busy so the readings rise above zero.
            // Volatile.Read makes the loop see the write made in finally.
            var busy = new Thread(() => { while (!Volatile.Read(ref stop)) { } });
            busy.Start();
            try
            {
                var watch = Stopwatch.StartNew();
                // Readings arrive in the background, so the test polls up to ten seconds for the
                // first one.
                while (CPU.Values.IsEmpty && watch.ElapsedMilliseconds < 10000)
                {
                    Thread.Sleep(50);
                }
                Assert.NotEmpty(CPU.Values);
                Assert.InRange(CPU.GetCpuPercent(), 1, 100);
                Assert.InRange(new SystemUtils().GlobalCPUPercent(), 1m, 100m);
            }
            finally
            {
                stop = true;
                busy.Join();
            }
        }

        [Fact]
        public void MemoryStatusComesFromProcMeminfo()
        {
            var line = File.ReadAllLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            // MemTotal is given in kB. For example, "MemTotal: 16384 kB" gives 16384, and 16384 ×
            // 1024 must equal ullTotalPhys in bytes.
            var totalKb = ulong.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);

            var status = new MemoryStatusEx();
            Assert.True(SystemUtils.GlobalMemoryStatusEx(ref status));
            Assert.Equal(totalKb * 1024, status.ullTotalPhys);
            Assert.InRange(status.ullAvailPhys, 1UL, status.ullTotalPhys);

            var info = new MemoryInfo();
            SystemUtils.GlobalMemoryStatus(ref info);
            // The older 32-bit structure must report the total clamped to uint.MaxValue.
            Assert.Equal((uint)Math.Min(status.ullTotalPhys, uint.MaxValue), info.DwTotalPhys);
        }

        [Fact]
        public void PreventSleepKeepsTheThreadsContinuousState()
        {
            SystemUtils.PreventSleep(true);
            // SetThreadExecutionState returns the previous state, so setting plain Continus both
            // reads what the helper left and resets the state for the next step.
            Assert.Equal(ExecutionFlag.System | ExecutionFlag.Display | ExecutionFlag.Continus,
                (ExecutionFlag)SystemUtils.SetThreadExecutionState(ExecutionFlag.Continus));
            SystemUtils.PreventSleep();
            SystemUtils.ResetSleepTimer(true);
            Assert.Equal(ExecutionFlag.System | ExecutionFlag.Continus,
                (ExecutionFlag)SystemUtils.SetThreadExecutionState(ExecutionFlag.Continus));
            SystemUtils.ResotreSleep();
            // After ResotreSleep only Continus remains.
            Assert.Equal(ExecutionFlag.Continus, (ExecutionFlag)SystemUtils.SetThreadExecutionState(ExecutionFlag.Continus));

            var value = false;
            Assert.True(SystemUtils.SystemParametersInfo(0x0011, false, ref value, 0));
        }
    }
}
