/*
 * Reads CPUID leaf 0 and returns its EAX, EBX, ECX and EDX values.
 */
using System.Runtime.Intrinsics.X86;

namespace ZalraVan.Core.OperatingSystems
{
    public class HardwareInformation
    {
        public static (int, int, int, int) GetCpuId()
        {
            return X86Base.CpuId(0, 0);
        }
    }
}
