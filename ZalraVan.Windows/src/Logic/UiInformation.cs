/*
 * Reports dark mode from the current user's AppsUseLightTheme registry value.
 */
using ZalraVan.Core.Interfaces;

namespace ZalraVan.Windows.Logic;

public class UiInformation : IUiInformation
{
    public bool IsDarkMode()
    {
        var result = RegistryAccess.GetRegistryValueFromSubKey(
            @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize",
            Enum.SubKeys.CurrentUser, "AppsUseLightTheme");

        if (result == null) return false;

        var appsUseLightTheme = result switch
        {
            "0" => false,
            "1" => true,
            _ => true
        };

        // Only "0" yields dark mode: a missing key gives an empty string, and "1" or any other
        // text maps to light.
        if (string.IsNullOrEmpty(result) | appsUseLightTheme) return false;

        return true;
    }
}
