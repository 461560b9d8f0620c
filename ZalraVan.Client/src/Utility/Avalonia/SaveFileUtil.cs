/*
 * Builds Avalonia save-file dialogs preset with a title, a suggested file name and a start folder,
 * and returns them unshown for the caller to display.
 */
using Avalonia.Controls;

namespace ZalraVan.Client.Utility.Avalonia;

public class SaveFileUtil
{
    public static SaveFileDialog GetSaveFileWindow(string title, string file, string directory)
    {
        var saveFileDialog = new SaveFileDialog();

        saveFileDialog.Title = title;

        saveFileDialog.InitialFileName = file;

        saveFileDialog.Directory = directory;

        return saveFileDialog;
    }

    public static SaveFileDialog GetSaveFileWindow(string title, string file, string directory, string extension)
    {
        // Only this overload sets a default extension; the other overload leaves it unset.
        var saveFileDialog = new SaveFileDialog
        {
            DefaultExtension = extension
        };

        saveFileDialog.Title = title;

        saveFileDialog.InitialFileName = file;

        saveFileDialog.Directory = directory;

        return saveFileDialog;
    }
}
