namespace ZalraVan.Core.NamedPipeConnection;

public class NamedPipeSettings
{
    /// <summary>
    /// Server and client must use this same name to reach each other.
    /// </summary>
    public const string MAIN_PIPE_NAME                = "ZalraVanClientComs";

    /// <summary>
    /// These are registry names used for the "zalravan" URL protocol, the form that
    /// ValidatePattern checks.
    /// </summary>
    public const string MAIN_REGISTRY_KEY_NAME        = "zalravan";
    public const string MAIN_REGISTRY_VALUE_NAME      = "URL Protocol";
    public const string MAIN_HANDLER_KEY_NAME         = "zalravan\\shell\\open\\command";

    public const string COMMUNICATION_EXE_NAME        = "ZalraVan.Handler.exe";

}
