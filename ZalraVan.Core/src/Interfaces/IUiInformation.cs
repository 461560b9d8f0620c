/*
 * Lets callers ask whether the user interface is in dark mode.
 */
namespace ZalraVan.Core.Interfaces;

public interface IUiInformation
{
    bool IsDarkMode();
}
