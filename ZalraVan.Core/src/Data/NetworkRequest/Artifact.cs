namespace ZalraVan.Core.Data.NetworkRequest;

/// <summary>
/// The downloadable file of a release.
/// </summary>
public class Artifact
{
    public string Href { get; set; }
}
