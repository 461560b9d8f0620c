/*
 * Decides whether an installed mod has a newer release in the mod store. It matches the mod's
 * project file hash to a store release, then compares against that project's latest hash and
 * version.
 */
using System;
using System.Linq;
using ZalraVan.Core.Interfaces;
using ZalraVan.Core.Logic;

namespace ZalraVan.Client.Utility.Views;

public static class Tools
{
    public static bool IsModOutdated(IGameModification modification, string installedVersionNumber)
    {
        var currentFileHash = modification.GetProjectFileHash();

        var found = ModStoreLoader.ModStoreContent.GetReleaseAndProjectByProjectFileHash(
            currentFileHash,
            out var result);

        if (!found) return false;

        var project = ModStoreLoader.ModStoreContent.GetProjectOverview()
            .First(x => x.Id == result.project.Id);

        if (project.LatestHash == currentFileHash) return false;

        // The hashes differ by this point. If either version fails to parse, the mod counts as
        // outdated. Otherwise Version compares parts numerically, so installed 1.2 against latest
        // 1.10 yields true.
        var tryParseInstalledVersion = Version.TryParse(installedVersionNumber, out var installedVersion);
        var tryParseLatestAvailableVersion = Version.TryParse(project.LatestVersion, out var latestAvailableVersion);

        if (!tryParseInstalledVersion || !tryParseLatestAvailableVersion) return true;

        return latestAvailableVersion > installedVersion;
    }
}
