/*
 * Stand-in for the Windows calls that src/ declares from kernel32.dll and user32.dll
 * (GetSystemTimes, GlobalMemoryStatus, GlobalMemoryStatusEx, SetThreadExecutionState,
 * SystemParametersInfo), so that they run under Mono on Linux. Windows is not rebuilt here: the
 * readings come from /proc, and Mono's dllmap (JALLATIX.EIVS.CoreService.dll.config) points the
 * unchanged DllImport lines at this library.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define ES_CONTINUOUS 0x80000000u

/* FILETIME: a count of 100-ns intervals in two 32-bit halves, as Utils/FileTime.cs lays it out. */
typedef struct { uint32_t low; uint32_t high; } FileTime;

/* As Utils/MemoryInfo.cs lays it out. */
typedef struct {
    uint32_t length, memoryLoad, totalPhys, availPhys, totalPageFile, availPageFile, totalVirtual, availVirtual;
} MemoryInfo;

/* As Utils/MemoryStatusEx.cs lays it out. */
typedef struct {
    uint32_t length, memoryLoad;
    uint64_t totalPhys, availPhys, totalPageFile, availPageFile, totalVirtual, availVirtual, availExtendedVirtual;
} MemoryStatusEx;

static void set_filetime(FileTime *time, unsigned long long clockTicks)
{
    unsigned long long units = clockTicks * 10000000ULL / (unsigned long long)sysconf(_SC_CLK_TCK);
    time->low = (uint32_t)units;
    time->high = (uint32_t)(units >> 32);
}

/* Idle, kernel (which counts idle too, as on Windows) and user time of all processors. */
int GetSystemTimes(FileTime *idleTime, FileTime *kernelTime, FileTime *userTime)
{
    unsigned long long user = 0, nice = 0, system = 0, idle = 0, iowait = 0, irq = 0, softirq = 0;
    FILE *stat = fopen("/proc/stat", "r");
    if (stat == NULL)
        return 0;
    int read = fscanf(stat, "cpu %llu %llu %llu %llu %llu %llu %llu",
                      &user, &nice, &system, &idle, &iowait, &irq, &softirq);
    fclose(stat);
    if (read < 4)
        return 0;
    set_filetime(idleTime, idle + iowait);
    set_filetime(kernelTime, system + irq + softirq + idle + iowait);
    set_filetime(userTime, user + nice);
    return 1;
}

/* Physical memory and swap in bytes, from /proc/meminfo. */
static int read_meminfo(uint64_t *total, uint64_t *avail, uint64_t *swapTotal, uint64_t *swapFree)
{
    char line[256];
    unsigned long long kb;
    int found = 0;
    FILE *meminfo = fopen("/proc/meminfo", "r");
    if (meminfo == NULL)
        return 0;
    while (fgets(line, sizeof line, meminfo) != NULL)
    {
        if (sscanf(line, "MemTotal: %llu kB", &kb) == 1) { *total = kb * 1024; found++; }
        else if (sscanf(line, "MemAvailable: %llu kB", &kb) == 1) { *avail = kb * 1024; found++; }
        else if (sscanf(line, "SwapTotal: %llu kB", &kb) == 1) { *swapTotal = kb * 1024; found++; }
        else if (sscanf(line, "SwapFree: %llu kB", &kb) == 1) { *swapFree = kb * 1024; found++; }
    }
    fclose(meminfo);
    return found == 4 && *total > 0;
}

int GlobalMemoryStatusEx(MemoryStatusEx *status)
{
    uint64_t total = 0, avail = 0, swapTotal = 0, swapFree = 0;
    if (!read_meminfo(&total, &avail, &swapTotal, &swapFree))
        return 0;
    status->memoryLoad = (uint32_t)((total - avail) * 100 / total);
    status->totalPhys = total;
    status->availPhys = avail;
    status->totalPageFile = swapTotal;
    status->availPageFile = swapFree;
    status->totalVirtual = 0;
    status->availVirtual = 0;
    status->availExtendedVirtual = 0;
    return 1;
}

/* The 32-bit fields of MemoryInfo hold at most 4 GB: larger sizes are capped, as 32-bit Windows does. */
static uint32_t cap(uint64_t bytes)
{
    return bytes > UINT32_MAX ? UINT32_MAX : (uint32_t)bytes;
}

void GlobalMemoryStatus(MemoryInfo *info)
{
    MemoryStatusEx status;
    memset(&status, 0, sizeof status);
    GlobalMemoryStatusEx(&status);
    info->memoryLoad = status.memoryLoad;
    info->totalPhys = cap(status.totalPhys);
    info->availPhys = cap(status.availPhys);
    info->totalPageFile = cap(status.totalPageFile);
    info->availPageFile = cap(status.availPageFile);
    info->totalVirtual = 0;
    info->availVirtual = 0;
}

/* Each thread keeps the state it last set with ES_CONTINUOUS; a call without it only resets timers. */
static __thread uint32_t continuousState;

uint32_t SetThreadExecutionState(uint32_t flags)
{
    uint32_t previous = continuousState;
    if (flags & ES_CONTINUOUS)
        continuousState = flags;
    return previous;
}

/* Nothing here has system parameters to set: the call reports success. */
int SystemParametersInfo(uint32_t action, int param, int *value, uint32_t winIni)
{
    (void)action; (void)param; (void)value; (void)winIni;
    return 1;
}
