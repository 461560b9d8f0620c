using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZalraVan.Core.Logic.Settings;

namespace ZalraVan.Tests;

/// <summary>
/// Starts the mod store stand-in on a free loopback port, records the paths it was asked for, and
/// points the ModStoreUrl setting at it.
/// </summary>
public class ModStoreFixture : IAsyncLifetime
{
    private WebApplication _app;

    public ConcurrentQueue<string> RequestedPaths { get; } = new();

    /// <summary>
    /// When set, the project list is answered with an empty one.
    /// </summary>
    public bool EmptyProjectList { get; set; }

    public async Task InitializeAsync()
    {
        _app = ModStoreStandIn.Build(new[] { "--urls", "http://127.0.0.1:0" });
        _app.Use(async (context, next) =>
        {
            RequestedPaths.Enqueue(context.Request.Path);
            if (EmptyProjectList && context.Request.Path.Value!.EndsWith("/projects"))
                await context.Response.WriteAsync("[]");
            else
                await next();
        });
        await _app.StartAsync();
        Settings.AppSettings.ModStoreUrl = _app.Services.GetRequiredService<IServer>()
            .Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    /// <summary>
    /// A release file of the stand-in's shipped data.
    /// </summary>
    public static string StoredFile(string name) =>
        Path.Combine(TestEnvironment.RepoRoot, "stubs", "ModStore", "data", "files", name);

    /// <summary>
    /// Removes both cache files, so the next Load fetches from the stand-in.
    /// </summary>
    public static void DeleteCaches()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Settings.AppSettings.ProjectItemCache)!);
        File.Delete(Settings.AppSettings.ProjectItemCache);
        File.Delete(Settings.AppSettings.ProjectsCache);
    }
}

[CollectionDefinition("ModStore")]
public class ModStoreCollection : ICollectionFixture<ModStoreFixture>
{
}
