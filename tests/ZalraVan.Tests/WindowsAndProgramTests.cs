/*
 * Tests the Windows-facing helpers on a non-Windows host, where they must fall back to their
 * non-Windows results, and checks two program entry points by calling Main through reflection. The
 * Steam tests write a libraryfolders file into a temp folder and read it back with two parsers,
 * one for each file layout. The DxDiag test relies on the stubs folder that TestEnvironment puts
 * first on PATH.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Intrinsics.X86;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using ZalraVan.Core.OperatingSystems;
using ZalraVan.ElevatedAction.Types;
using ZalraVan.Windows.Enum;
using ZalraVan.Windows.Logic;
using ZalraVan.Windows.Logic.ZalraVan.Windows.Tools;

namespace ZalraVan.Tests;

public class WindowsAndProgramTests
{
    /// <summary>
    /// Creates a fresh temp folder that acts as the Steam directory and writes the content to
    /// Steam.SteamLibraryPath inside it, so each call gets its own file.
    /// </summary>
    private static string WriteVdf(string content)
    {
        var steamDir = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(steamDir, Steam.SteamLibraryPath), content);
        return steamDir;
    }

    [Fact]
    public void Steam_ReadsBothLibraryFolderLayouts()
    {
        // The old layout lists libraries as numbered keys next to other settings, and only the key
        // "1" holds a path.
        var oldLayout = WriteVdf("\"LibraryFolders\"\n{\n\t\"TimeNextStatsReport\"\t\t\"1\"\n" +
                                 "\t\"ContentStatsID\"\t\t\"-2\"\n\t\"1\"\t\t\"D:\\\\Games\\\\Steam\"\n}\n");
        // The new layout nests one block per library, with a "path" property in each block.
        var newLayout = WriteVdf("\"libraryfolders\"\n{\n\t\"0\"\n\t{\n\t\t\"path\"\t\t\"C:\\\\Steam\"\n\t}\n" +
                                 "\t\"1\"\n\t{\n\t\t\"path\"\t\t\"E:\\\\Library\"\n\t\t\"label\"\t\t\"\"\n\t}\n}\n");

        Assert.Equal(new[] { @"D:\Games\Steam" }, Steam.GetSteamLibrariesByLibraryId(oldLayout));
        Assert.Empty(Steam.GetSteamLibrariesByPathProperty(oldLayout));
        // Each parser returns nothing for the layout it does not handle. The path-property reader
        // returns the doubled backslashes just as the file holds them, while the id reader returns
        // single backslashes.
        Assert.Equal(new[] { @"C:\\Steam", @"E:\\Library" }, Steam.GetSteamLibrariesByPathProperty(newLayout));
        Assert.Empty(Steam.GetSteamLibrariesByLibraryId(newLayout));
        Assert.Empty(Steam.GetSteamLibrariesByLibraryId(null));
    }

    [Fact]
    public async Task WindowsOnlyParts_KeepToTheirNonWindowsBranches()
    {
        // Every later assertion here assumes a non-Windows host, so this check makes the test fail
        // outright on Windows.
        Assert.False(OperatingSystem.IsWindows());
        Assert.Null(RegistryAccess.GetRegistryValueFromSubKey("zalravan", SubKeys.CurrentClassesRoot, "URL Protocol"));
        RegistryAccess.AddRegistryKeyFromSubKey("zalravan", SubKeys.CurrentClassesRoot);
        RegistryAccess.RemoveRegistryKeyTreeFromSubKey("zalravan", SubKeys.CurrentClassesRoot);
        Assert.False(new UiInformation().IsDarkMode());
        Assert.Null(Steam.GetSteamPath());
        Assert.Equal(string.Empty, Steam.GetSteamGamePath(1231400));
        // No ZalraVan.ElevatedAction.exe here: the returned task carries the failure to the caller.
        await Assert.ThrowsAsync<FileNotFoundException>(() => CustomProtocolHandler.AddCustomProtocolHandler(AppContext.BaseDirectory));
        await Assert.ThrowsAsync<FileNotFoundException>(() => CustomProtocolHandler.RemoveCustomProtocolHandler(AppContext.BaseDirectory));
    }

    [Fact]
    public void HardwareInformation_ReadsCpuVendorOnX86Only()
    {
        // On hosts without X86Base the call must throw PlatformNotSupportedException instead of
        // returning register values.
        if (!X86Base.IsSupported)
        {
            Assert.Throws<PlatformNotSupportedException>(() => HardwareInformation.GetCpuId());
            return;
        }

        var (_, ebx, ecx, edx) = HardwareInformation.GetCpuId();
        // Puts the registers together in EBX, EDX, ECX order, the order in which CPUID spreads the
        // vendor string, and expects exactly 12 printable ASCII characters.
        var vendor = Encoding.ASCII.GetString(new[] { ebx, edx, ecx }.SelectMany(BitConverter.GetBytes).ToArray());
        Assert.Matches("^[ -~]{12}$", vendor);
    }

    [Fact]
    public void DxDiag_WritesReportAndThrowsOnFailure()
    {
        var report = Path.Combine(Directory.CreateTempSubdirectory().FullName, "dxdiag.txt");
        DxDiag.CreateDxDiagFile(report);
        Assert.Contains("Memory:", File.ReadAllText(report));

        // A null report path must make the tool fail, and the message must carry its exit code 1.
        var error = Assert.Throws<Exception>(() => DxDiag.CreateDxDiagFile(null));
        Assert.Contains("exit Code 1", error.Message);
    }

    /// <summary>
    /// Sends Console.Out to a buffer while Main runs and restores it in finally, so a Main that
    /// throws leaves the console as it was. The result is whatever Main returns.
    /// </summary>
    private static (object? result, string output) RunMain(Assembly program, params string[] args)
    {
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            return (program.EntryPoint!.Invoke(null, new object[] { args }), output.ToString());
        }
        finally
        {
            Console.SetOut(previous);
        }
    }

    [Fact]
    public void ElevatedAction_RejectsUnknownArgument()
    {
        var (exitCode, output) = RunMain(typeof(InternalExitCodes).Assembly, "Foo");
        Assert.Equal((int)InternalExitCodes.ArgumentNotMatching, exitCode);
        Assert.Contains("Found no appropriate elevated action", output);
    }

    [Fact]
    public void Handler_ExitsWithoutArguments()
    {
        var (_, output) = RunMain(Assembly.Load("ZalraVan.Handler"));
        Assert.Contains("Started without parameters - exiting.", output);
    }
}
