/*
 * Builds Avalonia open-file dialogs without showing them, so the caller decides when and over
 * which window to call ShowAsync. Each of the three overloads creates a fresh dialog and sets its
 * title and filters. The longer overloads also set multi-selection and a start folder; any option
 * left unset keeps the dialog's default.
 */
using System.Collections.Generic;
using Avalonia.Controls;

namespace ZalraVan.Client.Utility.Avalonia;

public class OpenFileUtil
{
    public static OpenFileDialog GetOpenFileWindow(string title, List<FileDialogFilter> filters)
    {
        var openFileDialog = new OpenFileDialog();

        openFileDialog.Title = title;

        openFileDialog.Filters = filters;

        return openFileDialog;
    }

    public static OpenFileDialog GetOpenFileWindow(string title, List<FileDialogFilter> filters, bool allowmultiple)
    {
        var openFileDialog = new OpenFileDialog();

        openFileDialog.Title = title;

        openFileDialog.Filters = filters;

        openFileDialog.AllowMultiple = allowmultiple;

        return openFileDialog;
    }

    public static OpenFileDialog GetOpenFileWindow(string title, List<FileDialogFilter> filters, bool allowmultiple, string start)
    {
        var openFileDialog = new OpenFileDialog();

        openFileDialog.Title = title;

        openFileDialog.Filters = filters;

        openFileDialog.AllowMultiple = allowmultiple;

        openFileDialog.Directory = start;

        return openFileDialog;
    }
}
