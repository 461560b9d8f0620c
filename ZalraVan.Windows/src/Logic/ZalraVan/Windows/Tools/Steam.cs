/*
 * Locates a Steam game's install folder. GetSteamGamePath gathers library roots from
 * libraryfolders.vdf through both readers, which handle the numbered and the "path" line forms,
 * and adds the Steam install folder from the registry. It then scans each library's steamapps
 * folder for appmanifest_<id>.acf and builds the path from its installdir entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ZalraVan.Windows.Enum;

namespace ZalraVan.Windows.Logic.ZalraVan.Windows.Tools;

public class Steam
{
    public const string SteamLibraryPath = @"steamapps\libraryfolders.vdf";

    public const string STEAM_EXE = "steam.exe";

    public static string? GetSteamPath()
    {
        // An absent key gives string.Empty and an absent InstallPath value gives null; both count
        // as no Steam below.
        return RegistryAccess.GetRegistryValueFromSubKey(@"SOFTWARE\WOW6432Node\Valve\Steam", SubKeys.LocalMachine,
            "InstallPath");
    }

    public static string GetSteamGamePath(int steamgameid)
    {
        // Both readers return an empty list for a null or empty Steam path; a missing vdf file
        // makes File.ReadAllLines throw here.
        List<string> libraryPath = GetSteamLibrariesByLibraryId(GetSteamPath());
        libraryPath.AddRange(GetSteamLibrariesByPathProperty(GetSteamPath()));

        // Without a Steam folder there is nothing to search.
        if (string.IsNullOrEmpty(GetSteamPath())) return string.Empty;

        //add default Steam library path
        libraryPath.Add(GetSteamPath());
        // Stays empty when no library holds the game's manifest or it has no installdir line.
        string? gameFullPath = string.Empty;

        foreach (var path in libraryPath)
        {
            string libraryDir = Path.Combine(path, @"steamapps");
            if (!Directory.Exists(libraryDir)) continue;

            string[] libraryFilesToScan =
                Directory.GetFiles(libraryDir, "*.acf", System.IO.SearchOption.TopDirectoryOnly);

            if (libraryFilesToScan.Length == 0) continue;

            foreach (var file in libraryFilesToScan)
            {
                // Only the game's own manifest, appmanifest_<id>.acf, is read.
                if (Path.GetFileName(file) != $"appmanifest_{steamgameid}.acf") continue;
                var acfContent = File.ReadAllLines(file);
                foreach (var line in acfContent)
                {
                    if (!line.Contains("installdir")) continue;
                    string[] acfLine = line.Trim().Split('\t');
                    // Example: the trimmed line "installdir"<tab><tab>"Foo" splits into the key,
                    // an empty field and "Foo", giving <library>\steamapps\common\Foo; the first
                    // matching line wins.
                    gameFullPath = Path.Combine(libraryDir, "common", acfLine[2].Replace("\"", ""));
                    return gameFullPath;
                }
            }
        }

        return gameFullPath;
    }

    /// <summary>
    /// Reads the older vdf layout, where each library is a line like
    /// "1"&lt;tab&gt;&lt;tab&gt;"D:\\Games", with a number of one or more digits.
    /// </summary>
    internal static List<string> GetSteamLibrariesByLibraryId(string? steamdir)
    {
        List<string> returnValue = new List<string>();
        if (string.IsNullOrEmpty(steamdir)) return returnValue;
        string[] steamLibraryVdf = File.ReadAllLines(Path.Combine(steamdir, SteamLibraryPath));

        if (steamLibraryVdf.Length == 0) return returnValue;
        Regex regex = new Regex("\t\"[0-9]+\"\t\t");
        foreach (string line in steamLibraryVdf)
        {
            if (line.Contains("TimeNextStatsReport")) continue;
            if (line.Contains("ContentStatsID")) continue;
            if (!regex.IsMatch(line)) continue;
            string[] vdfLine = line.Trim().Split('\t');
            // Example: the line "1"<tab><tab>"D:\\Games" splits so field 2 is "D:\\Games";
            // collapsing doubled backslashes and dropping quotes gives D:\Games.
            returnValue.Add(vdfLine[2].Replace(@"\\", @"\").Replace("\"", ""));
        }

        return returnValue;
    }

    internal static List<string> GetSteamLibrariesByPathProperty(string? steamdir)
    {
        List<string> returnValue = new List<string>();
        if (string.IsNullOrEmpty(steamdir)) return returnValue;
        string[] steamLibraryVdf = File.ReadAllLines(Path.Combine(steamdir, SteamLibraryPath));

        if (steamLibraryVdf.Length == 0) return returnValue;
        // Matches a two-tab-indented "path" key whose quoted value starts with an uppercase drive
        // letter, a colon and a backslash.
        Regex regex = new Regex("\t\t\"path\"\t\t\"[A-Z]:\\\\(.){0,}\"");
        foreach (string line in steamLibraryVdf)
        {
            if (line.Contains("TimeNextStatsReport")) continue;
            if (line.Contains("ContentStatsID")) continue;
            if (!regex.IsMatch(line)) continue;
            string[] vdfLine = line.Trim().Split('\t');
            // Unlike the numbered reader, doubled backslashes are kept as they appear in the file.
            returnValue.Add(vdfLine[2].Replace("\"", ""));
        }

        return returnValue;
    }
}
