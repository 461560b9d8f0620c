/*
 * Actions a pipe message can name; None means the message names no known action.
 */
namespace ZalraVan.Core.Enum;

public enum NamedPipeActionType
{
    None,
    DownloadAction
}
