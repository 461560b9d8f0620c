namespace ZalraVan.Core.Interfaces;

/// <summary>
/// An installed mod, identified by the hash of its project file.
/// </summary>
public interface IGameModification
{
    string GetProjectFileHash();
}
