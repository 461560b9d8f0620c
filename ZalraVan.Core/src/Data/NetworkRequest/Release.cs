/*
 * One release of a project: its hash, version and downloadable artifact.
 */
namespace ZalraVan.Core.Data.NetworkRequest;

public class Release
{
    public string Hash { get; set; }

    public string Version { get; set; }

    public Artifact Artifact { get; set; }
}
