/*
 * Sequential-layout struct of memory figures whose sizes use 64-bit ulong fields, so values above
 * 4 GB fit, unlike the uint fields of MemoryInfo.
 */
using System.Runtime.InteropServices;

namespace JALLATIX.EIVS.CoreService.Utils
{
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    public struct MemoryStatusEx
    {
        /// <summary>
        /// Holds the struct size: two 4-byte plus seven 8-byte fields make 64 bytes.
        /// </summary>
        public uint dwLength; //当前结构体大小  

        public uint dwMemoryLoad; //当前内存使用率  

        public ulong ullTotalPhys; //总计物理内存大小  

        public ulong ullAvailPhys; //可用物理内存大小  

        public ulong ullTotalPageFile; //总计交换文件大小  

        public ulong ullAvailPageFile; //可用交换文件大小  

        public ulong ullTotalVirtual; //总计虚拟内存大小  

        public ulong ullAvailVirtual; //可用虚拟内存大小  

        public ulong ullAvailExtendedVirtual; //保留 这个值始终为0  
    }
}
