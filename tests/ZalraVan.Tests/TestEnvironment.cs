using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalraVan.Tests;

/// <summary>
/// Gives the test run its own app data folder (settings and caches) and puts stubs/ on PATH.
/// </summary>
internal static class TestEnvironment
{
    public static readonly string RepoRoot = FindRepoRoot();

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("zalravan-tests").FullName);
        Environment.SetEnvironmentVariable("PATH",
            Path.Combine(RepoRoot, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    private static string FindRepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "ZalraVan.slnx"))) dir = dir.Parent!;
        return dir.FullName;
    }
}
