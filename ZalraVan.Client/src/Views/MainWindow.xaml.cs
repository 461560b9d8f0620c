/*
 * Creates the two screen view models and wires each one's message box requests to ShowMessageBox.
 * ShowMessageBox builds a modal dialog in code, owned by this window. DownloadLinkHandler also
 * calls it directly.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using ZalraVan.Client.Enum;
using ZalraVan.Client.Events;
using ZalraVan.Client.ViewModels;

namespace ZalraVan.Client.Views;

/// <summary>
/// Holds the settings and Emergency 5 screens and shows the message boxes their view models ask for.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Must run first, so that SettingsView and Em5SettingsView exist before their view models
        // are assigned.
        InitializeComponent();

        var settings = new SettingsViewModel();
        // Each request is shown as soon as its event is raised.
        settings.MessageBoxRequestEventHandler += (_, e) => ShowMessageBox(e);
        SettingsView.ViewModel = settings;

        var em5Settings = new Em5SettingsViewModel();
        em5Settings.MessageBoxRequestEventHandler += (_, e) => ShowMessageBox(e);
        Em5SettingsView.ViewModel = em5Settings;
    }

    /// <summary>
    /// A small dialog with the icon kind, the text and an OK button.
    /// </summary>
    public void ShowMessageBox(MessageBoxRequestEventArgs e)
    {
        // Created before the dialog so that its Click handler can be attached once the dialog
        // exists.
        var ok = new Button { Content = Assets.Resources.ButtonOk, HorizontalAlignment = HorizontalAlignment.Right };
        var dialog = new Window
        {
            Title                 = Assets.Resources.ApplicationTitle,
            SizeToContent         = SizeToContent.WidthAndHeight,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            Content = new StackPanel
            {
                Margin  = new Avalonia.Thickness(20),
                Spacing = 15,
                Children =
                {
                    new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Spacing     = 15,
                        Children =
                        {
                            new TextBlock
                            {
                                // A letter stands in for the icon: Exclamationmark gives "!", and
                                // any other value gives "i".
                                Text       = e.Icon == MessageBoxIconType.Exclamationmark ? "!" : "i",
                                FontSize   = 28,
                                FontWeight = Avalonia.Media.FontWeight.Bold
                            },
                            new TextBlock { Text = e.Message, MaxWidth = 400, TextWrapping = Avalonia.Media.TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center }
                        }
                    },
                    ok
                }
            }
        };
        // The handler captures dialog, so it is attached only after the dialog is built.
        ok.Click += (_, _) => dialog.Close();
        // This window is the owner that CenterOwner centres on. ShowMessageBox returns without
        // waiting for the dialog to close.
        dialog.ShowDialog(this);
    }
}
