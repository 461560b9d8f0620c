using ZalraVan.Core.Logic.Settings;

namespace ZalraVan.Emergency4.Logic;

public static class Emergency4GameLoader
{
    /// <summary>
    /// The Emergency 4 folder that the settings hold.
    /// </summary>
    public static string LoadEmergencyInstallationPath()
    {
        return Settings.AppSettings.Emergency4ManualPath;
    }
}
