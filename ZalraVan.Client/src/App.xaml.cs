/*
 * Starts the Avalonia app by loading its XAML and calling StyleConfig.LoadSelectedStyle. On a
 * classic desktop lifetime, it then creates the main window and keeps it in GetMainWindow.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using ZalraVan.Client.Styles;
using ZalraVan.Client.Views;

namespace ZalraVan.Client;

public partial class App : Application
{
    /// <summary>
    /// The main window, as owner of the dialogs; null before it is created.
    /// </summary>
    public static Window GetMainWindow { get; set; }

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
        StyleConfig.LoadSelectedStyle();
    }

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            // The lifetime and GetMainWindow get the same instance. Under any other lifetime,
            // GetMainWindow stays null.
            desktop.MainWindow = GetMainWindow = new MainWindow();
        }

        base.OnFrameworkInitializationCompleted();
    }
}
