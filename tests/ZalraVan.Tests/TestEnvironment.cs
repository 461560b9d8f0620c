using System;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Xunit;
using ZalraVan.Core.Logic.Settings;
using ZalraVan.Core.Util;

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

    /// <summary>
    /// The settings as the file in the app data folder holds them.
    /// </summary>
    public static Settings ReadStoredSettings() =>
        JsonConvert.DeserializeObject<Settings>(File.ReadAllText(Path.Combine(PathUtil.GetEmxAppDataPath(), "settings.json")));

    private static string FindRepoRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "ZalraVan.slnx"))) dir = dir.Parent!;
        return dir.FullName;
    }
}
