/*
 * Names the two kinds of cached web service data: Project and ProjectList.
 */
namespace ZalraVan.Core.Enum;

public enum WebServiceCacheType
{
    Project,
    ProjectList
}
