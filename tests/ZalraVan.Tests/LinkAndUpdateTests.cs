using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;
using ZalraVan.Client.Logic;
using ZalraVan.Client.Utility.Views;
using ZalraVan.Core.Events;
using ZalraVan.Core.Logic;

namespace ZalraVan.Tests;

[Collection("ModStore")]
public class LinkAndUpdateTests
{
    private const string Link = "zalravan://downloadAction/?parm=";

    public LinkAndUpdateTests()
    {
        ModStoreFixture.DeleteCaches();
        ModStoreLoader.ModStoreContent.Load();
    }

    private static void Receive(params string[] parts) =>
        DownloadLinkHandler.MessageReceived(null, new CommunicationServerMessageReceivedEvent(new List<string>(parts)));

    [Fact]
    public void DownloadLink_DownloadsNewestReleaseOfStoredProjectOnly()
    {
        // Starting from an empty folder lets the final listing prove that only one file was
        // written.
        if (Directory.Exists(DownloadLinkHandler.DownloadPath)) Directory.Delete(DownloadLinkHandler.DownloadPath, true);

        // The first link has the wrong scheme and the second names an unknown project, so both are
        // dropped. The third arrives in two parts, which the handler joins.
        Receive("http://downloadAction/?parm=harborRescueServicesMod");
        Receive(Link + "unknownProjectIdentifier00");
        Receive(Link, "berlinFireDepartment2024");

        var expected = ModStoreFixture.StoredFile("berlinFireDepartment2024-2.0.0.txt");
        var target = Path.Combine(DownloadLinkHandler.DownloadPath, Path.GetFileName(expected));
        // The download is asynchronous, so the test polls for up to 30 seconds until the file
        // matches the stored release.
        var deadline = DateTime.Now.AddSeconds(30);
        while (!(File.Exists(target) && File.ReadAllBytes(target).SequenceEqual(File.ReadAllBytes(expected)))
               && DateTime.Now < deadline)
        {
            Thread.Sleep(50);
        }

        // Exactly one file shows that the two dropped links downloaded nothing.
        Assert.Equal(new[] { target }, Directory.GetFiles(DownloadLinkHandler.DownloadPath));
        Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(target));
    }

    [Fact]
    public void IsModOutdated_ComparesInstalledFileWithStore()
    {
        var unknownFile = Path.GetTempFileName();
        File.WriteAllText(unknownFile, "not in the store");

        // A file the store doesn't know is not outdated, and the newest release is not outdated.
        // Older releases are outdated, even when the given version text isn't a number.
        Assert.False(Tools.IsModOutdated(new GameModification(unknownFile), "1.0.0"));
        Assert.False(Tools.IsModOutdated(new GameModification(ModStoreFixture.StoredFile("berlinFireDepartment2024-2.0.0.txt")), "2.0.0"));
        Assert.True(Tools.IsModOutdated(new GameModification(ModStoreFixture.StoredFile("berlinFireDepartment2024-1.0.0.txt")), "1.0.0"));
        Assert.True(Tools.IsModOutdated(new GameModification(ModStoreFixture.StoredFile("berlinFireDepartment2024-1.1.0.txt")), "one.one"));
    }
}
