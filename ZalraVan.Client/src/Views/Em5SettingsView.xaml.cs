/*
 * Two-way binds three checkboxes and two numeric spinners to settings on the view model, so each
 * control and its property stay in sync. The bindings are set up inside the activation callback,
 * and the controls are looked up by name when the bindings resolve them. The two
 * screenshot-resolution bindings pass through a pair of converters between the view model's int
 * and the spinner's nullable decimal.
 */
using System;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using ZalraVan.Client.Assets;
using ZalraVan.Client.ViewModels;
using ReactiveUI;

namespace ZalraVan.Client.Views;

public partial class Em5SettingsView : ReactiveUserControl<Em5SettingsViewModel>
{
    /// <summary>
    /// Each getter searches for the named control on every access, and the null-forgiving operator
    /// assumes that name exists in the XAML.
    /// </summary>
    public CheckBox GetCheckBoxShineThroughActive => this.FindControl<CheckBox>("CheckBoxShineThroughActive")!;
    public CheckBox GetCheckBoxBuildingClippingActive => this.FindControl<CheckBox>("CheckBoxBuildingClippingActive")!;
    public CheckBox GetCheckBoxShowGroundMarkersForAllOwnUnits => this.FindControl<CheckBox>("CheckBoxShowGroundMarkersForAllOwnUnits")!;
    public NumericUpDown GetNumericUpDownXScreenShotRes => this.FindControl<NumericUpDown>("NumericUpDownXScreenShotRes")!;
    public NumericUpDown GetNumericUpDownYScreenShotRes => this.FindControl<NumericUpDown>("NumericUpDownYScreenShotRes")!;
    
    public Em5SettingsView()
    {
        // This callback runs only when the view activates, after InitializeComponent has created
        // the named controls.
        this.WhenActivated(disposableRegistration =>
        {
            this.Bind(
                this.ViewModel,
                viewModel => viewModel.IsShineThroughActive,
                view => view.GetCheckBoxShineThroughActive.IsChecked
                );

            this.Bind(
                this.ViewModel,
                viewModel => viewModel.IsBuildingClippingActive,
                view => view.GetCheckBoxBuildingClippingActive.IsChecked
            );
            
            this.Bind(
                this.ViewModel,
                viewModel => viewModel.ShowGroundMarkersForAllOwnUnits,
                view => view.GetCheckBoxShowGroundMarkersForAllOwnUnits.IsChecked
            );
            
            // The spinner holds a nullable decimal and the view model holds an int, so both
            // directions need a converter.
            this.Bind(
                this.ViewModel,
                viewModel => viewModel.ScreenshotResolutionX,
                view => view.GetNumericUpDownXScreenShotRes.Value,
                VmToViewConverter,
                ViewToVmConverter
            );
            
            this.Bind(
                this.ViewModel,
                viewModel => viewModel.ScreenshotResolutionY,
                view => view.GetNumericUpDownYScreenShotRes.Value,
                VmToViewConverter,
                ViewToVmConverter
            );
        });
        
        InitializeComponent();
    }

    /// <summary>
    /// A null value goes through Convert's object overload and becomes 0. Fractions round to the
    /// nearest even number, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    private int ViewToVmConverter(decimal? arg)
    {
        return Convert.ToInt32(arg);
    }
    
    private decimal? VmToViewConverter(int arg)
    {
        return Convert.ToDecimal(arg);
    }
}
