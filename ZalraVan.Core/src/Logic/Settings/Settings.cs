/*
 * Keeps one shared Settings instance in memory. It is created on the first read of AppSettings,
 * and all callers change that same object. A missing file, or one holding JSON null, gives
 * defaults. Only Save writes changes back to disk.
 */
using System.IO;
using Newtonsoft.Json;
using ZalraVan.Core.Util;

namespace ZalraVan.Core.Logic.Settings;

/// <summary>
/// The app settings, read once from settings.json in the app data folder and written back by Save.
/// </summary>
public class Settings
{
    private static Settings _appSettings;

    /// <summary>
    /// ??= loads only on first access; later reads return the same object, even after the file
    /// changes.
    /// </summary>
    public static Settings AppSettings => _appSettings ??= Load();

    private static string SettingsFile => Path.Combine(PathUtil.GetEmxAppDataPath(), "settings.json");

    public string AppStyle { get; set; }
    public bool ShowFavStars { get; set; }
    public bool InstallToEmergency5DataDirectory { get; set; }
    public bool SkipLauncher { get; set; }
    public string Emergency5ManualPath { get; set; }
    public string Emergency4ManualPath { get; set; }
    public bool UseLegacyDecompression { get; set; }
    public bool AllowZalraVanLinks { get; set; }
    public string BetaChannel { get; set; }
    /// <summary>
    /// These initializers remain when the file lacks the key, because Newtonsoft only overwrites
    /// properties present in the JSON.
    /// </summary>
    public string UserAgent { get; set; } = "ZalraVan";

    /// <summary>
    /// Base address of the mod store web API.
    /// </summary>
    public string ModStoreUrl { get; set; } = "https://modstore-api.example/";

    public string ProjectItemCache => Path.Combine(PathUtil.GetEmxAppDataPath(), "Cache", "ProjectItems.json");
    public string ProjectsCache => Path.Combine(PathUtil.GetEmxAppDataPath(), "Cache", "Projects.json");

    private static Settings Load()
    {
        // For example, a settings.json containing null deserializes to null, and the ?? gives a
        // fresh default instance.
        return File.Exists(SettingsFile)
            ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(SettingsFile)) ?? new Settings()
            : new Settings();
    }

    public void Save()
    {
        File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(this, Formatting.Indented));
    }
}
