// Stand-in for the Standart.Hash.xxHash package (not served by NuGet here): only the member the
// project calls, handing on to System.IO.Hashing's XxHash64 with seed 0.
using System.IO;
using System.IO.Hashing;

namespace Standart.Hash.xxHash;

public static class xxHash64
{
    public static ulong ComputeHash(Stream stream)
    {
        var hash = new XxHash64();
        hash.Append(stream);
        return hash.GetCurrentHashAsUInt64();
    }
}
