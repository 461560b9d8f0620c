namespace ZalraVan.Core.Data.NetworkRequest;

/// <summary>
/// One entry of the mod store's project overview, with the hash and version of the newest release.
/// </summary>
public class ProjectListItem
{
    public string Id { get; set; }

    public string LatestHash { get; set; }

    public string LatestVersion { get; set; }
}
