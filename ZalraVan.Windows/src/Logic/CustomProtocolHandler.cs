using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using ZalraVan.Core.NamedPipeConnection;
using ZalraVan.Core.OperatingSystems;
using ZalraVan.Windows.Enum;
using ZalraVan.Windows.Exceptions;

namespace ZalraVan.Windows.Logic;

/// <summary>
/// Starts the elevated helper next to the app to register or remove the zalravan link protocol,
/// so this process never writes those keys itself.
/// </summary>
public class CustomProtocolHandler
{
    /// <summary>
    /// A failed check or start faults the returned task, for the caller to observe.
    /// </summary>
    public static async Task RemoveCustomProtocolHandler(string currentAppPath)
    {
        // An empty default value under the open command is taken to mean the protocol is not
        // registered, so there is nothing to remove.
        if (RegistryAccess.GetRegistryValueFromSubKey(NamedPipeSettings.MAIN_HANDLER_KEY_NAME, SubKeys.CurrentClassesRoot,
                "") == String.Empty)
            throw new RegistryKeyNotPresentException();

        if (!File.Exists(Path.Combine(currentAppPath, "ZalraVan.ElevatedAction.exe")))
            throw new FileNotFoundException(
                $"Unable to load file: {Path.Combine(currentAppPath, "ZalraVan.ElevatedAction.exe")}]");

        ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(currentAppPath, "ZalraVan.ElevatedAction.exe"),
            "RemoveCustomProtocolHandlerCommand");
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;

        if (Platform.IsWindows)
        {
            // The runas verb asks for elevation and only takes effect together with
            // UseShellExecute.
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
        }

        var appProcess = Process.Start(startInfo);
        // If the start returns no process, nothing is awaited.
        await appProcess?.WaitForExitAsync();
    }

    public static async Task AddCustomProtocolHandler(string currentAppPath)
    {
        // A non-empty "URL Protocol" value means the protocol is already registered; a missing one
        // (null) does not. This check throws the same exception type as the remove path.
        if (!string.IsNullOrEmpty(RegistryAccess.GetRegistryValueFromSubKey(NamedPipeSettings.MAIN_REGISTRY_KEY_NAME, SubKeys.CurrentClassesRoot,
                NamedPipeSettings.MAIN_REGISTRY_VALUE_NAME)))
            throw new RegistryKeyNotPresentException();

        if (!File.Exists(Path.Combine(currentAppPath, "ZalraVan.ElevatedAction.exe")))
            throw new FileNotFoundException(
                $"Unable to load file: {Path.Combine(currentAppPath, "ZalraVan.ElevatedAction.exe")}]");

        ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(currentAppPath, "ZalraVan.ElevatedAction.exe"),
            "AddCustomProtocolHandlerCommand");
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;

        if (Platform.IsWindows)
        {
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
        }

        var appProcess = Process.Start(startInfo);
        await appProcess?.WaitForExitAsync();
    }
}
