/*
 * Reports whether the process runs on Windows; every read asks the runtime again and writes a
 * debug log entry, so the answer is not cached.
 */
using System.Runtime.InteropServices;
using log4net;

namespace ZalraVan.Core.OperatingSystems
{
    public static class Platform
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Platform));

        public static bool IsWindows
        {
            get
            {
                Log.Debug($"OS Windows='{RuntimeInformation.IsOSPlatform(OSPlatform.Windows)}'");

                return
                    RuntimeInformation.IsOSPlatform(
                                                    OSPlatform
                                                       .Windows);
            }
        }
    }
}
