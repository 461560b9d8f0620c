/*
 * Backs the settings view: the bound properties hold edits apart from Settings.AppSettings until
 * the save command writes them back. Each activation runs Load, which copies the stored values in
 * and turns fav stars on; deactivation turns them off again. The two folder commands let the user
 * pick a game folder, check it, and only then set the path property. Saving runs Apply, which
 * copies the values back, registers or removes the link handler only when that switch changed, and
 * stores the style; it then saves the settings and asks the UI thread to refresh the menu.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reflection;
using Avalonia.Collections;
using ZalraVan.Client.Assets;
using ZalraVan.Client.Enum;
using ZalraVan.Client.Events;
using ZalraVan.Client.Styles;
using ZalraVan.Client.Utility.Avalonia;
using ZalraVan.Core.Logic.Settings;
using ZalraVan.Core.NamedPipeConnection;
using ZalraVan.Emergency4.Logic;
using ZalraVan.Windows.Enum;
using ZalraVan.Windows.Logic;
using log4net;
using ReactiveUI;

namespace ZalraVan.Client.ViewModels;

public class SettingsViewModel : ViewModelBase, IActivatableViewModel
{
    public static readonly ILog Log = LogManager.GetLogger(typeof(SettingsViewModel));
    /// <summary>
    /// Backing fields for the bound properties; edits stay here until Apply copies them to
    /// Settings.AppSettings.
    /// </summary>
    private bool _allowZalraVanLinks;
    private string _emergency4Path;
    private string _emergency5Path;

    private bool _installToEmergency5DataDirectory;
    private string _selectedTheme;
    private bool _skipEm5Launcher;
    private bool _useLegacyDecompression;

    public SettingsViewModel()
    {
        // WhenActivated below needs this activator, and the view drives activation and
        // deactivation through it.
        Activator = new ViewModelActivator();

        this.WhenActivated(disposables =>
        {
            // Runs on every activation, so reopening the view overwrites unsaved edits with the
            // stored values.
            Load();

            // Disposed on deactivation, which undoes the ShowFavStars = true set in Load.
            Disposable
                .Create(() => { Settings.AppSettings.ShowFavStars = false; })
                .DisposeWith(disposables);
        });

        // Create is given a void method, so the command finishes once the picker reaches its first
        // await, before the dialog closes. Results reach the view only through the path
        // properties.
        SelectEmergency5InstallationPath =
            ReactiveCommand.Create(ExecuteSelectEmergency5InstallationPathAsync);
        SelectEmergency4InstallationPath =
            ReactiveCommand.Create(ExecuteSelectEmergency4InstallationPathAsync);
        SaveSettingsCommand = ReactiveCommand.Create(ExecuteSaveSettingsCommand);
    }

    public ViewModelActivator Activator { get; }

    public ReactiveCommand<Unit, Unit> SelectEmergency5InstallationPath { get; }
    public ReactiveCommand<Unit, Unit> SelectEmergency4InstallationPath { get; }
    public ReactiveCommand<Unit, Unit> SaveSettingsCommand { get; }

    public bool InstallToEmergency5DataDirectory
    {
        get => _installToEmergency5DataDirectory;
        set => this.RaiseAndSetIfChanged(ref _installToEmergency5DataDirectory, value);
    }

    public bool SkipEm5Launcher
    {
        get => _skipEm5Launcher;
        set => this.RaiseAndSetIfChanged(ref _skipEm5Launcher, value);
    }

    public string Emergency5Path
    {
        get => _emergency5Path;
        set => this.RaiseAndSetIfChanged(ref _emergency5Path, value);
    }

    public string Emergency4Path
    {
        get => _emergency4Path;

        set
        {
            this.RaiseAndSetIfChanged(ref _emergency4Path, value);
            // GetIfEm4PathIsEmpty reads the loader rather than this field, so this notification
            // only makes the view read it again.
            this.RaisePropertyChanged(nameof(GetIfEm4PathIsEmpty));
        }
    }

    public string SelectedTheme
    {
        get => _selectedTheme;

        set
        {
            this.RaiseAndSetIfChanged(ref _selectedTheme, value);
            // The theme is saved at once on every change, unlike the other settings, which wait
            // for the save command.
            ApplyStyle();
        }
    }

    public AvaloniaList<string> Styles
    {
        get
        {
            var styleList = new AvaloniaList<string>();
            styleList.AddRange(StyleConfig.GetStyles);

            return styleList;
        }
    }

    public bool GetIfEm4PathIsEmpty => string.IsNullOrEmpty(Emergency4GameLoader.LoadEmergencyInstallationPath());

    public bool UseLegacyDecompression
    {
        get => _useLegacyDecompression;
        set => this.RaiseAndSetIfChanged(ref _useLegacyDecompression, value);
    }

    public bool AllowZalraVanLinks
    {
        get => _allowZalraVanLinks;
        set => this.RaiseAndSetIfChanged(ref _allowZalraVanLinks, value);
    }

    private void ExecuteSaveSettingsCommand()
    {
        // Apply must run first so that Save writes the edited values; the menu refresh is posted
        // last, once both are stored.
        Apply();
        Settings.AppSettings.Save();
        OnRefreshMenuRequestEvent();
    }

    private async void ExecuteSelectEmergency4InstallationPathAsync()
    {
        // An empty start folder makes OpenPathUtil open in Program Files on Windows and in the
        // home folder elsewhere.
        var onlyPath =
            await OpenPathUtil.OpenPathDialog(string.Empty)
                .ShowAsync(App.GetMainWindow);

        // An empty or null result leaves Emergency4Path unchanged and only shows a message.
        if (string.IsNullOrEmpty(onlyPath))
        {
            OnRequestMessageBox(
                new MessageBoxRequestEventArgs(
                    Resources.ErrorMessageNothingSelected));
            return;
        }

        // Normalized once so that the existence checks and the stored value all use an absolute
        // path.
        onlyPath = Path.GetFullPath(onlyPath);

        if (!Directory.Exists(onlyPath))
        {
            OnRequestMessageBox(
                new MessageBoxRequestEventArgs(
                    Resources
                        .ErrorMessageDirectoryDoseNotExist,
                    MessageBoxIconType.Exclamationmark));
            return;
        }

        // The folder counts as an Em4 install only if Em4.exe sits directly inside it.
        if (!File.Exists(Path.Combine(onlyPath, "Em4.exe")))
        {
            Log.Warn($"Invalid Em4 directory picked.");

            OnRequestMessageBox(
                new MessageBoxRequestEventArgs(
                    Resources.ErrorMessageEm4NotFound,
                    MessageBoxIconType.Exclamationmark));
            return;
        }

        Emergency4Path = Path.GetFullPath(onlyPath);
    }

    private async void ExecuteSelectEmergency5InstallationPathAsync()
    {
        var onlyPath =
            await OpenPathUtil.OpenPathDialog(string.Empty)
                .ShowAsync(App.GetMainWindow);

        if (string.IsNullOrEmpty(onlyPath))
        {
            OnRequestMessageBox(
                new MessageBoxRequestEventArgs(
                    Resources.ErrorMessageNothingSelected));
            return;
        }

        onlyPath = Path.GetFullPath(onlyPath);

        if (!Directory.Exists(onlyPath))
        {
            OnRequestMessageBox(
                new MessageBoxRequestEventArgs(
                    Resources
                        .ErrorMessageDirectoryDoseNotExist,
                    MessageBoxIconType.Exclamationmark));
            return;
        }

        // Here the folder must hold the launcher under its bin subfolder, so picking the bin
        // folder itself is rejected.
        if (!File.Exists(Path.Combine(onlyPath, @"bin\em5_launcher.exe")))
        {
            OnRequestMessageBox(
                new MessageBoxRequestEventArgs(
                    Resources
                        .ErrorMessageEm5LauncherNotFound,
                    MessageBoxIconType.Exclamationmark));
            return;
        }

        Emergency5Path = Path.GetFullPath(onlyPath);
    }

    private void Load()
    {
        // Stays true while the view is active; the activation disposable resets it.
        Settings.AppSettings.ShowFavStars = true;
        InstallToEmergency5DataDirectory = Settings.AppSettings.InstallToEmergency5DataDirectory;
        SkipEm5Launcher = Settings.AppSettings.SkipLauncher;
        Emergency5Path = Settings.AppSettings.Emergency5ManualPath;
        Emergency4Path = Settings.AppSettings.Emergency4ManualPath;
        // Goes through the setter, so loading also writes the current style back through
        // ApplyStyle.
        SelectedTheme = StyleConfig.GetSelectedStyle();
        UseLegacyDecompression = Settings.AppSettings.UseLegacyDecompression;
        AllowZalraVanLinks = Settings.AppSettings.AllowZalraVanLinks;
    }

    private void Apply()
    {
        Settings.AppSettings.InstallToEmergency5DataDirectory = InstallToEmergency5DataDirectory;
        Settings.AppSettings.SkipLauncher = SkipEm5Launcher;
        Settings.AppSettings.Emergency5ManualPath = Emergency5Path;
        Settings.AppSettings.Emergency4ManualPath = Emergency4Path;
        Settings.AppSettings.UseLegacyDecompression = UseLegacyDecompression;

        // Acts only on a change. The stored value is still the old one here, so an unchanged
        // switch skips both blocks. The registry check only logs a mismatch before acting.
        if (Settings.AppSettings.AllowZalraVanLinks
            && AllowZalraVanLinks == false)
        {
            //Enable => Disable

            if (string.IsNullOrEmpty(RegistryAccess.GetRegistryValueFromSubKey(NamedPipeSettings.MAIN_HANDLER_KEY_NAME,
                    SubKeys.CurrentUser, "")))
                Log.Warn("Settings say links are enabled, but seems disabled!");

            DisableZalraVanLinks();
        }

        if (Settings.AppSettings.AllowZalraVanLinks == false
            && AllowZalraVanLinks)
        {
            //Disable => Enable

            if (!string.IsNullOrEmpty(RegistryAccess.GetRegistryValueFromSubKey(NamedPipeSettings.MAIN_HANDLER_KEY_NAME,
                    SubKeys.CurrentUser, "")))
                Log.Warn("Settings say links are disabled, but seems enabled!");

            EnableZalraVanLinks();
        }

        // Updated only after both comparisons above, because they need the previous stored value.
        Settings.AppSettings.AllowZalraVanLinks = AllowZalraVanLinks;

        ApplyStyle();
    }

    private void ApplyStyle()
    {
        StyleConfig.SaveSelectedStyle(SelectedTheme);
    }

    /// <summary>
    /// Registers the link handler with the folder of the running client assembly.
    /// </summary>
    private void EnableZalraVanLinks()
    {
        // find current path
        var zalraVanClientExecutable = Assembly.GetExecutingAssembly().Location;
        var folderPath = Path.GetDirectoryName(zalraVanClientExecutable);

        CustomProtocolHandler.AddCustomProtocolHandler(folderPath);
    }

    /// <summary>
    /// Uses the same folder as EnableZalraVanLinks so that the removal matches the registration.
    /// </summary>
    private void DisableZalraVanLinks()
    {
        // find current path
        var zalraVanClientExecutable = Assembly.GetExecutingAssembly().Location;
        var folderPath = Path.GetDirectoryName(zalraVanClientExecutable);

        CustomProtocolHandler.RemoveCustomProtocolHandler(folderPath);
    }
}
