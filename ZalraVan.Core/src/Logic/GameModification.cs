using ZalraVan.Core.Interfaces;

namespace ZalraVan.Core.Logic;

/// <summary>
/// An installed mod, known by its project file.
/// </summary>
public class GameModification : IGameModification
{
    private readonly string _projectFile;

    public GameModification(string projectFile)
    {
        _projectFile = projectFile;
    }

    /// <summary>
    /// The lowercase SHA-512 of the project file, the form of the store's release hashes.
    /// </summary>
    public string GetProjectFileHash()
    {
        return ContentIdentification.GetSha512(_projectFile);
    }
}
