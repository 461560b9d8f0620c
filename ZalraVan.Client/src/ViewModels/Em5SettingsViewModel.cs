/*
 * Holds the Emergency 5 screen's values as properties that raise change notifications for
 * bindings. It also offers one command that fills both screenshot resolution values from a preset
 * button's text.
 */
using System.Reactive;
using ZalraVan.Client.Assets;
using ReactiveUI;

namespace ZalraVan.Client.ViewModels;

/// <summary>
/// View model of the Emergency 5 settings screen: three options and the screenshot resolution.
/// </summary>
public class Em5SettingsViewModel : ViewModelBase
{
    /// <summary>
    /// Backing fields. They start at false and 0 until something sets the properties.
    /// </summary>
    private bool _isShineThroughActive;
    private bool _isBuildingClippingActive;
    private bool _showGroundMarkersForAllOwnUnits;
    private int _screenshotResolutionX;
    private int _screenshotResolutionY;

    public Em5SettingsViewModel()
    {
        // Created in the constructor, so the command exists before any binding reads it.
        SetPredefinedResolution = ReactiveCommand.Create<string>(ExecuteSetPredefinedResolution);
    }

    /// <summary>
    /// Its parameter is the content of the pressed preset button.
    /// </summary>
    public ReactiveCommand<string, Unit> SetPredefinedResolution { get; }

    public bool IsShineThroughActive
    {
        get => _isShineThroughActive;
        // RaiseAndSetIfChanged stores the value and notifies only when it differs from the current
        // one.
        set => this.RaiseAndSetIfChanged(ref _isShineThroughActive, value);
    }

    public bool IsBuildingClippingActive
    {
        get => _isBuildingClippingActive;
        set => this.RaiseAndSetIfChanged(ref _isBuildingClippingActive, value);
    }

    public bool ShowGroundMarkersForAllOwnUnits
    {
        get => _showGroundMarkersForAllOwnUnits;
        set => this.RaiseAndSetIfChanged(ref _showGroundMarkersForAllOwnUnits, value);
    }

    /// <summary>
    /// The resolution values are set by bindings or together by the preset command.
    /// </summary>
    public int ScreenshotResolutionX
    {
        get => _screenshotResolutionX;
        set => this.RaiseAndSetIfChanged(ref _screenshotResolutionX, value);
    }

    public int ScreenshotResolutionY
    {
        get => _screenshotResolutionY;
        set => this.RaiseAndSetIfChanged(ref _screenshotResolutionY, value);
    }

    /// <summary>
    /// Compares the button text with the localized preset labels, so the text must equal a resource
    /// string exactly.
    /// </summary>
    private void ExecuteSetPredefinedResolution(string preset)
    {
        // For example, ButtonFHD sets 1920 by 1080. Text that matches no label leaves both values
        // unchanged.
        if (preset == Resources.ButtonFHD)
        {
            (ScreenshotResolutionX, ScreenshotResolutionY) = (1920, 1080);
        }
        else if (preset == Resources.ButtonWQHD)
        {
            (ScreenshotResolutionX, ScreenshotResolutionY) = (2560, 1440);
        }
        else if (preset == Resources.Button4K)
        {
            (ScreenshotResolutionX, ScreenshotResolutionY) = (3840, 2160);
        }
    }
}
