// Stand-in for the mod store web API that ModStoreConnector talks to (the real one can't be reached
// here). It serves, from a data folder, only what the connector calls:
//   GET /api/projects            the project list: id, and hash and version of the newest release
//   GET /api/projects/{id}       one project with its releases (404 for an unknown id)
//   the same two under /api-staging/, and the release files under /files/.
// Start: dotnet run --project stubs/ModStore -- --urls http://127.0.0.1:5080 [--data DIR]
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;

public static class ModStoreStandIn
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = Path.GetFullPath(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));

        // Each request reads the data folder again; artifact links are made absolute for the caller.
        JsonArray Projects(HttpRequest request)
        {
            var projects = JsonNode.Parse(File.ReadAllText(Path.Combine(data, "projects.json")))!.AsArray();
            foreach (var release in projects.SelectMany(p => p!["releases"]!.AsArray()))
            {
                release!["artifact"]!["href"] = $"{request.Scheme}://{request.Host}/{release["artifact"]!["href"]}";
            }
            return projects;
        }

        foreach (var api in new[] { "api", "api-staging" })
        {
            app.MapGet($"/{api}/projects", (HttpRequest request) => new JsonArray(Projects(request).Select(p =>
            {
                var newest = p!["releases"]!.AsArray().MaxBy(r => Version.Parse((string)r!["version"]!))!;
                return (JsonNode)new JsonObject
                {
                    ["id"] = (string)p["id"]!,
                    ["latestHash"] = (string)newest["hash"]!,
                    ["latestVersion"] = (string)newest["version"]!
                };
            }).ToArray()));

            app.MapGet($"/{api}/projects/{{id}}", (string id, HttpRequest request) =>
                Projects(request).FirstOrDefault(p => (string)p!["id"]! == id) is { } project
                    ? Results.Json(project)
                    : Results.NotFound());
        }

        app.UseStaticFiles(new StaticFileOptions
        {
            FileProvider = new PhysicalFileProvider(Path.Combine(data, "files")),
            RequestPath = "/files",
            ServeUnknownFileTypes = true
        });
        return app;
    }
}
