/*
 * Sequential-layout struct of eight uint memory figures, kept in declared order for interop.
 */
using System.Runtime.InteropServices;

namespace JALLATIX.EIVS.CoreService.Utils
{

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    public struct MemoryInfo
    {
        /// <summary>
        /// Meant to hold the struct size, which is 32 bytes for eight 4-byte fields.
        /// </summary>
        public uint DwLength;//当前结构体大小  

        public uint DwMemoryLoad;//当前内存使用率  

        public uint DwTotalPhys;//总计物理内存大小  

        public uint DwAvailPhys;//可用物理内存大小  

        public uint DwTotalPageFile;//总计交换文件大小  

        public uint DwAvailPageFile;//可用交换文件大小  

        public uint DwTotalVirtual;//总计虚拟内存大小  

        public uint DwAvailVirtual;//可用虚拟内存大小  
    }
}
