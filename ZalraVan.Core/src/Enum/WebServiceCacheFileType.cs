/*
 * Format of web service cache files; JSON is the only member.
 */
namespace ZalraVan.Core.Enum;

public enum WebServiceCacheFileType
{
    JSON
}
