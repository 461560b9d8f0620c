/*
 * Path helpers: the app's folder under the user's application data folder, created on first use,
 * and shortening of names.
 */
using System;
using System.IO;
using log4net;

namespace ZalraVan.Core.Util;

public class PathUtil
{
    private const string EMX_DIRECTORY = "ZalraVan";

    public static string GetEmxAppDataPath()
    {
        var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        appDataPath = Path.GetFullPath(Path.Combine(appDataPath, EMX_DIRECTORY));

        if (!Directory.Exists(appDataPath))
        {
            Directory.CreateDirectory(appDataPath);
        }

        return appDataPath;
    }

    public static string GetLast30CharsOfFileName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        // Keeps the last 30 characters, so a 35-character name loses its first 5; a null or empty
        // name yields an empty string.
        if (name.Length > 30)
        {
            return name[(name.Length - 30)..];
        }

        return name;
    }
}
