/*
 * Names the registry root hive that RegistryAccess methods open keys under.
 */
namespace ZalraVan.Windows.Enum;

public enum SubKeys
{
    LocalMachine,
    CurrentUser,
    CurrentConfig,
    CurrentClassesRoot,
    Users,
}
