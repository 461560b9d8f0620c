using System;
using System.IO;
using Avalonia.Controls;
using ZalraVan.Client.Assets;
using ZalraVan.Core.OperatingSystems;

namespace ZalraVan.Client.Utility.Avalonia;

public class OpenPathUtil
{
    /// <summary>
    /// An empty start folder falls back to Program Files (the home folder off Windows) and an empty
    /// title to the app title; the start folder is made absolute.
    /// </summary>
    public static OpenFolderDialog OpenPathDialog(string startDir, string dialogTitel = null)
    {
        if (string.IsNullOrEmpty(startDir)) startDir = Environment.GetFolderPath(Platform.IsWindows ? Environment.SpecialFolder.ProgramFiles : Environment.SpecialFolder.UserProfile);

        if (string.IsNullOrEmpty(dialogTitel)) dialogTitel = Resources.ApplicationTitle;

        var dialog = new OpenFolderDialog
        {
            Directory = Path.GetFullPath(startDir),
            Title = dialogTitel
        };

        return dialog;
    }
}
