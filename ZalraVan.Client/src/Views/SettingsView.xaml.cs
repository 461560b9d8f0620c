using Avalonia.ReactiveUI;
using ZalraVan.Client.ViewModels;
using ReactiveUI;

namespace ZalraVan.Client.Views;

public partial class SettingsView : ReactiveUserControl<SettingsViewModel>
{
    public SettingsView()
    {
        // Activating the view activates its view model, which loads the stored settings.
        this.WhenActivated(_ => { });
        InitializeComponent();
    }
}
