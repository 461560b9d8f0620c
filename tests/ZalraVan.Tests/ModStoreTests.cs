/*
 * Tests that the mod store loader fills its two cache files from the API, answers lookups by
 * project id and by file hash, and downloads release files. Each test first deletes the caches, so
 * every Load either fetches again or reads only the cache files the test itself wrote. The tests
 * share one ModStoreFixture through the ModStore collection, and the fixture's RequestedPaths list
 * records each API path requested. Tests that change the fixture or the app settings put them back
 * in a finally block, so later tests see the defaults.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xunit;
using ZalraVan.Core.Data.Cache;
using ZalraVan.Core.Data.NetworkRequest;
using ZalraVan.Core.Logic;
using ZalraVan.Core.Logic.Settings;
using ZalraVan.Core.Networking;

namespace ZalraVan.Tests;

[Collection("ModStore")]
public class ModStoreTests
{
    private const string BerlinId = "berlinFireDepartment2024";
    private readonly ModStoreFixture _store;

    /// <summary>
    /// xUnit builds a new instance for every test, so the caches are deleted before each test and
    /// no test sees another test's cache files.
    /// </summary>
    public ModStoreTests(ModStoreFixture store)
    {
        _store = store;
        ModStoreFixture.DeleteCaches();
    }

    [Fact]
    public void Load_FillsCachesAndLookupsFindProjectsByIdAndHash()
    {
        ModStoreLoader.ModStoreContent.Load();

        Assert.True(File.Exists(Settings.AppSettings.ProjectItemCache));
        Assert.True(File.Exists(Settings.AppSettings.ProjectsCache));
        var berlin = ModStoreLoader.ModStoreContent.GetProjectOverview().Single(x => x.Id == BerlinId);
        Assert.Equal("2.0.0", berlin.LatestVersion);
        // The latest hash is expected to be the SHA-512 of the stored 2.0.0 file, which ties the
        // overview entry to the newest of the three releases.
        Assert.Equal(ContentIdentification.GetSha512(ModStoreFixture.StoredFile("berlinFireDepartment2024-2.0.0.txt")), berlin.LatestHash);
        Assert.Equal(2, ModStoreLoader.ModStoreContent.GetProjectsList().Count);
        Assert.Equal(3, ModStoreLoader.ModStoreContent.GetProjectById(BerlinId).Releases.Count);
        // The pipe message check must return the same Project object that the loader holds, not an
        // equal copy.
        Assert.Same(ModStoreLoader.ModStoreContent.GetProjectById(BerlinId),
                    NamedPipeMessageValidation.ValidateVellaZoProjectId(BerlinId));
        Assert.Null(NamedPipeMessageValidation.ValidateVellaZoProjectId("unknownProjectId000000"));

        var hash = ContentIdentification.GetSha512(ModStoreFixture.StoredFile("berlinFireDepartment2024-1.1.0.txt"));
        // The hash is passed in upper case, so a match here shows that the lookup ignores case.
        Assert.True(ModStoreLoader.ModStoreContent.GetReleaseAndProjectByProjectFileHash(hash.ToUpperInvariant(), out var found));
        Assert.Equal((BerlinId, "1.1.0"), (found.project.Id, found.release.Version));

        // For an unknown hash the method returns false and sets both parts of the out tuple to
        // null.
        Assert.False(ModStoreLoader.ModStoreContent.GetReleaseAndProjectByProjectFileHash("00", out var missing));
        Assert.Equal((null, null), missing);
    }

    /// <summary>
    /// Writes a cache file that holds a single item with the given timestamp, so a test can control
    /// how old the loader thinks the cache is.
    /// </summary>
    private static void WriteCache<T>(string file, DateTime lastWrite, T item) =>
        File.WriteAllText(file, JsonConvert.SerializeObject(
            new CacheContent<T>(lastWrite, new ObservableCollection<T> { item })));

    [Fact]
    public void Load_RefetchesStaleCacheAndKeepsFreshOne()
    {
        var fake = new ProjectListItem { Id = "cachedOnlyProject00000" };
        // The test expects a cache 91 seconds old to count as stale, so Load fetches again and the
        // two fetched projects replace the fake entry.
        WriteCache(Settings.AppSettings.ProjectItemCache, DateTime.Now.AddSeconds(-91), fake);
        ModStoreLoader.ModStoreContent.Load();
        Assert.DoesNotContain(ModStoreLoader.ModStoreContent.GetProjectOverview(), x => x.Id == fake.Id);
        Assert.Equal(2, ModStoreLoader.ModStoreContent.GetProjectOverview().Count);

        // Both caches get a current timestamp, so Load is expected to keep them without fetching
        // and return only the fake project.
        WriteCache(Settings.AppSettings.ProjectItemCache, DateTime.Now, fake);
        WriteCache(Settings.AppSettings.ProjectsCache, DateTime.Now, new Project { Id = fake.Id });
        ModStoreLoader.ModStoreContent.Load();
        Assert.Equal(fake.Id, ModStoreLoader.ModStoreContent.GetProjectOverview().Single().Id);
        Assert.Equal(fake.Id, ModStoreLoader.ModStoreContent.GetProjectsList().Single().Id);
    }

    [Fact]
    public void Load_KeepsEmptyProjectListFetchedOnce()
    {
        _store.EmptyProjectList = true;
        try
        {
            _store.RequestedPaths.Clear();
            ModStoreLoader.ModStoreContent.Load();
            Assert.Empty(ModStoreLoader.ModStoreContent.GetProjectOverview());
            Assert.Empty(ModStoreLoader.ModStoreContent.GetProjectsList());
            // An empty project list is requested once, and no request is made for any single
            // project.
            Assert.Equal(new[] { "/api/projects" }, _store.RequestedPaths);
        }
        finally
        {
            _store.EmptyProjectList = false;
        }
    }

    [Fact]
    public void BetaChannel_UsesStagingApi()
    {
        // Setting BetaChannel to "beta" is expected to switch every request from /api/ to
        // /api-staging/.
        Settings.AppSettings.BetaChannel = "beta";
        try
        {
            _store.RequestedPaths.Clear();
            ModStoreLoader.ModStoreContent.Load();
            Assert.Contains("/api-staging/projects", _store.RequestedPaths);
            Assert.Contains($"/api-staging/projects/{BerlinId}", _store.RequestedPaths);
            Assert.DoesNotContain(_store.RequestedPaths, x => x.StartsWith("/api/"));
        }
        finally
        {
            // The channel is reset so that later tests in the collection use the regular API
            // again.
            Settings.AppSettings.BetaChannel = null;
        }
    }

    [Fact]
    public async Task DownloadReleaseForProject_WritesReleaseBytes()
    {
        ModStoreLoader.ModStoreContent.Load();
        var release = ModStoreLoader.ModStoreContent.GetProjectById(BerlinId).Releases.First();
        var target = Path.Combine(Directory.CreateTempSubdirectory().FullName, "release.txt");
        var progressed = new TaskCompletionSource();
        var completed = new TaskCompletionSource<AsyncCompletedEventArgs>();

        // The progress callback uses TrySetResult because it can fire many times, while the
        // completion callback is expected to fire only once.
        ModStoreConnector.DownloadReleaseForProjectAsync(release.Artifact, target,
            (_, _) => progressed.TrySetResult(), (_, e) => completed.SetResult(e));

        // Each wait has a 30-second limit, so a stalled download fails the test instead of hanging
        // the run.
        Assert.Null((await completed.Task.WaitAsync(TimeSpan.FromSeconds(30))).Error);
        await progressed.Task.WaitAsync(TimeSpan.FromSeconds(30));
        // The first release in the list is the 1.0.0 release, and the downloaded bytes must equal
        // the stored file byte for byte.
        Assert.Equal(File.ReadAllBytes(ModStoreFixture.StoredFile("berlinFireDepartment2024-1.0.0.txt")), File.ReadAllBytes(target));
    }
}
