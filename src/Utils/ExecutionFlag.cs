/*
 * Combinable uint bit flags; Continus occupies the top bit, 0x80000000.
 */
using System;

namespace JALLATIX.EIVS.CoreService.Utils
{
    [Flags]
    public enum ExecutionFlag : uint
    {
        System = 0x00000001,
        Display = 0x00000002,
        Continus = 0x80000000,
    }
}
