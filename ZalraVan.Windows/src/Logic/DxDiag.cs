/*
 * Writes a dxdiag text report to the given path by running dxdiag /t, blocking until it exits; a
 * non-zero exit code throws.
 */
using System;
using System.Diagnostics;

namespace ZalraVan.Windows.Logic;

public class DxDiag
{
    public static void CreateDxDiagFile(string path)
    {
        var startInfo = new ProcessStartInfo("dxdiag");
        startInfo.ArgumentList.Add("/t");
        startInfo.ArgumentList.Add(path ?? string.Empty);
        using Process? process = Process.Start(startInfo);
        process.WaitForExit();
        if (process.ExitCode != 0) throw new Exception($"DxDiag Error, exit Code {process.ExitCode}");
    }
}
