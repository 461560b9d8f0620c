/*
 * Headless Avalonia tests of the client's settings screens. They check that saving writes the
 * screen's values to the file, and that only known themes are stored and applied. They also cover
 * the path dialog's defaults, that each Em5 preset sets both values, and that choosing no folder
 * raises a message box request.
 */
using System;
using System.IO;
using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Xunit;
using ZalraVan.Client;
using ZalraVan.Client.Assets;
using ZalraVan.Client.Events;
using ZalraVan.Client.Utility.Avalonia;
using ZalraVan.Client.ViewModels;
using ZalraVan.Client.Views;
using ZalraVan.Core.Logic.Settings;

[assembly: AvaloniaTestApplication(typeof(ZalraVan.Tests.HeadlessTest))]

namespace ZalraVan.Tests;

/// <summary>
/// Base of the classes with Avalonia tests. The headless session makes a new App for each test,
/// while StyleConfig keeps its styles: after a test, the old App lets go of them and of its window,
/// as the one App of a real run never has to.
/// </summary>
public abstract class HeadlessTest : IDisposable
{
    /// <summary>
    /// The assembly attribute names this class, and the headless runner builds its app through this
    /// method. It uses the headless platform instead of Program's platform detection.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseReactiveUI().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public void Dispose()
    {
        Application.Current?.Styles.Clear();
        App.GetMainWindow = null;
    }
}

/// <summary>
/// AvaloniaFact tests run inside the headless session; plain Fact tests run outside it.
/// </summary>
public class ClientTests : HeadlessTest
{

    [AvaloniaFact]
    public void SaveCommand_WritesScreenValuesToSettingsFile()
    {
        var settings = new SettingsViewModel
        {
            Emergency4Path = "/games/em4",
            Emergency5Path = "/games/em5",
            SkipEm5Launcher = true,
            UseLegacyDecompression = true,
            InstallToEmergency5DataDirectory = true
        };
        // A ReactiveCommand's Execute only runs once it is subscribed, so Subscribe is what
        // triggers the save.
        settings.SaveSettingsCommand.Execute().Subscribe();

        var stored = TestEnvironment.ReadStoredSettings();
        // Screen and stored names differ: Emergency4Path is stored as Emergency4ManualPath, and
        // SkipEm5Launcher as SkipLauncher.
        Assert.Equal(("/games/em4", "/games/em5"), (stored.Emergency4ManualPath, stored.Emergency5ManualPath));
        Assert.True(stored.SkipLauncher && stored.UseLegacyDecompression && stored.InstallToEmergency5DataDirectory);
    }

    [AvaloniaFact]
    public void ChoosingTheme_StoresAndAppliesKnownThemesOnly()
    {
        // Setting the theme stores it at once, with no save command, and places the theme's
        // StyleInclude in style slot 0.
        var settings = new SettingsViewModel { SelectedTheme = Resources.ThemeNameDark };
        Assert.Equal(Resources.ThemeNameDark, Settings.AppSettings.AppStyle);
        var slot0 = Assert.IsType<StyleInclude>(Application.Current!.Styles[0]);
        Assert.EndsWith("CustomStyleDark.xaml", slot0.Source!.ToString());

        // An unknown name changes nothing: the stored name stays the same, and the same
        // StyleInclude object stays in slot 0.
        settings.SelectedTheme = "Purple";
        Assert.Equal(Resources.ThemeNameDark, Settings.AppSettings.AppStyle);
        Assert.Same(slot0, Application.Current.Styles[0]);

        // Off Windows, Automatic is the light theme.
        settings.SelectedTheme = Resources.ThemeNameAutomatic;
        Assert.EndsWith("CustomStyleLight.xaml", ((StyleInclude)Application.Current.Styles[0]).Source!.ToString());
    }

    [Fact]
    public void OpenPathDialog_FallsBackToHomeFolderAndAppTitle()
    {
        // An empty path falls back to the user profile folder, and the title falls back to the
        // application title.
        var dialog = OpenPathUtil.OpenPathDialog(string.Empty);
        Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), dialog.Directory);
        Assert.Equal(Resources.ApplicationTitle, dialog.Title);
        // TrimEnd lets the check pass whether or not the dialog keeps the trailing slash of
        // "/tmp/".
        Assert.Equal("/tmp", OpenPathUtil.OpenPathDialog("/tmp/", "Pick").Directory.TrimEnd('/'));
    }

    [Fact]
    public void Em5Presets_SetBothValues()
    {
        var em5 = new Em5SettingsViewModel();
        // The presets run in turn on one instance, so each assert also shows that the previous
        // values were overwritten.
        em5.SetPredefinedResolution.Execute(Resources.ButtonFHD).Subscribe();
        Assert.Equal((1920, 1080), (em5.ScreenshotResolutionX, em5.ScreenshotResolutionY));
        em5.SetPredefinedResolution.Execute(Resources.ButtonWQHD).Subscribe();
        Assert.Equal((2560, 1440), (em5.ScreenshotResolutionX, em5.ScreenshotResolutionY));
        em5.SetPredefinedResolution.Execute(Resources.Button4K).Subscribe();
        Assert.Equal((3840, 2160), (em5.ScreenshotResolutionX, em5.ScreenshotResolutionY));
    }

    [AvaloniaFact]
    public void SelectingNoFolder_AsksForMessageBox()
    {
        App.GetMainWindow = new MainWindow();
        App.GetMainWindow.Show();
        var settings = new SettingsViewModel();
        MessageBoxRequestEventArgs asked = null;
        settings.MessageBoxRequestEventHandler += (_, e) => asked = e;

        settings.SelectEmergency4InstallationPath.Execute().Subscribe();
        // Runs any work the command queued on the UI thread, so the request is received before the
        // assert.
        Dispatcher.UIThread.RunJobs();

        // If no request came, asked stays null and the assert fails.
        Assert.Equal(Resources.ErrorMessageNothingSelected, asked?.Message);
    }
}
