/*
 * Sequential-layout struct splitting a 64-bit time value into low and high 32-bit halves, low
 * first.
 */
using System.Runtime.InteropServices;

namespace JALLATIX.EIVS.CoreService.Utils
{
    [StructLayout(LayoutKind.Sequential)]
    public struct FileTime
    {
        public uint LowDateTime;//系统时间的低位  
        public uint HighDateTime;//系统时间的高位  
    }
}
