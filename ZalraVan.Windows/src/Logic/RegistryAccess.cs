/*
 * Wraps Microsoft.Win32.Registry reads and writes behind a SubKeys choice of root hive, so callers
 * pass a key path relative to that root. Every method returns at once off Windows. When a method
 * reaches its root selection, it tests the enum value in turn and throws NotSupportedException for
 * anything outside the five named roots. Reads tell a missing key (string.Empty) from a missing
 * value (null), which CustomProtocolHandler and UiInformation rely on. Keys are opened per call
 * and disposed before returning, and the logger is the only shared state.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using ZalraVan.Core.OperatingSystems;
using ZalraVan.Windows.Enum;

namespace ZalraVan.Windows.Logic;

public class RegistryAccess
{
    /// <summary>
    /// Shared by all methods; calls log their inputs and the chosen root at debug level, so key
    /// paths and written data appear in the log.
    /// </summary>
    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(RegistryAccess));

    /// <summary>
    /// Reads one value and returns its ToString() text, so a DWORD 0 comes back as "0"; an empty
    /// requestedValue reads the key's default value, as the protocol removal check does. Returns
    /// null off Windows or when the key lacks the value, and string.Empty when the key is null,
    /// empty or absent.
    /// </summary>
    public static string? GetRegistryValueFromSubKey(string? key, SubKeys type, string requestedValue)
    {
        Log.Debug($"Value of key='{key}'");
        Log.Debug($"Value of requestedValue='{requestedValue}'");
        Log.Debug($"Value of type='{type}'");

        // The platform test comes before the key test, so off Windows even an empty key yields
        // null, not string.Empty.
        if (!Platform.IsWindows) return null;

        if (string.IsNullOrEmpty(key)) return string.Empty;

        if (type == SubKeys.CurrentClassesRoot)
        {
            Log.Debug("Using CurrentClassRoot");
            using var registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key);
            // OpenSubKey gives null for a key that does not exist; that maps to string.Empty
            // rather than null.
            if (registryKey == null) return string.Empty;
            // GetValue gives null for an absent value, and the null-conditional call keeps it null
            // instead of throwing.
            var registryKeyValue = registryKey.GetValue(requestedValue)?.ToString();
            Log.Debug($"Value ='{registryKeyValue}'");
            return registryKeyValue;
        }

        if (type == SubKeys.CurrentConfig)
        {
            Log.Debug("Using CurrentConfig");
            using var registryKey = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(key);
            if (registryKey == null) return string.Empty;
            var registryKeyValue = registryKey.GetValue(requestedValue)?.ToString();
            Log.Debug($"Value ='{registryKeyValue}'");
            return registryKeyValue;
        }

        if (type == SubKeys.CurrentUser)
        {
            Log.Debug("Using CurrentUser");
            using var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key);
            if (registryKey == null) return string.Empty;
            var registryKeyValue = registryKey.GetValue(requestedValue)?.ToString();
            Log.Debug($"Value ='{registryKeyValue}'");
            return registryKeyValue;
        }

        if (type == SubKeys.LocalMachine)
        {
            Log.Debug("Using LocalMachine");
            using var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
            if (registryKey == null) return string.Empty;
            var registryKeyValue = registryKey.GetValue(requestedValue)?.ToString();
            Log.Debug($"Value ='{registryKeyValue}'");
            return registryKeyValue;
        }

        if (type == SubKeys.Users)
        {
            Log.Debug("Using Users");
            using var registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(key);
            if (registryKey == null) return string.Empty;
            var registryKeyValue = registryKey.GetValue(requestedValue)?.ToString();
            Log.Debug($"Value ='{registryKeyValue}'");
            return registryKeyValue;
        }

        // Reached only for a SubKeys value outside the five named roots, such as a cast integer.
        throw new NotSupportedException("SubTree not found!");
    }

    /// <summary>
    /// Creates the key, with any missing parent keys, or opens it if it exists, then disposes the
    /// handle at once; the only effect is that the key now exists. Values are written afterwards
    /// through AddRegistryValueToSubkey, which does not create keys.
    /// </summary>
    public static void AddRegistryKeyFromSubKey(string? key, SubKeys type)
    {
        // Only an exact empty string is skipped here; a null key is not filtered and goes on to
        // CreateSubKey, which rejects null with an ArgumentNullException.
        if (!Platform.IsWindows || key == string.Empty) return;

        if (type == SubKeys.CurrentClassesRoot)
        {
            Log.Debug("Using CurrentClassRoot");
            // ReadWriteSubTree asks for a writable handle; where the process lacks write rights on
            // that root, CreateSubKey throws.
            using var registryKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        else if (type == SubKeys.CurrentConfig)
        {
            Log.Debug("Using CurrentConfig");
            using var registryKey = Microsoft.Win32.Registry.CurrentConfig.CreateSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        else if (type == SubKeys.CurrentUser)
        {
            Log.Debug("Using CurrentUser");
            using var registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        else if (type == SubKeys.LocalMachine)
        {
            Log.Debug("Using LocalMachine");
            using var registryKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        else if (type == SubKeys.Users)
        {
            Log.Debug("Using Users");
            using var registryKey = Microsoft.Win32.Registry.Users.CreateSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
        else
        {
            throw new NotSupportedException("SubTree not found!");
        }
    }

    /// <summary>
    /// Deletes the key and every subkey below it. Null or empty keys and non-Windows platforms are
    /// no-ops; an unknown root throws NotSupportedException before any registry access.
    /// </summary>
    public static void RemoveRegistryKeyTreeFromSubKey(string? key, SubKeys type)
    {
        Log.Debug($"Value of key='{key}'");
        Log.Debug($"Value of type='{type}'");

        if (!Platform.IsWindows || string.IsNullOrEmpty(key)) return;

        // Checking up front makes an unknown root fail with NotSupportedException, as in the other
        // methods, rather than the ArgumentOutOfRangeException of the switch defaults.
        if (type != SubKeys.Users && type != SubKeys.CurrentConfig && type != SubKeys.CurrentClassesRoot &&
            type != SubKeys.CurrentUser && type != SubKeys.LocalMachine)
        {
            throw new NotSupportedException();
        }

        switch (type)
        {
            case SubKeys.LocalMachine:
                // Each opened key is closed at once, so this step only shows whether opening
                // throws and does not guard the delete.
                Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key)?.Dispose();
                break;
            case SubKeys.CurrentUser:
                Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key)?.Dispose();
                break;
            case SubKeys.CurrentConfig:
                Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(key)?.Dispose();
                break;
            case SubKeys.CurrentClassesRoot:
                Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key)?.Dispose();
                break;
            case SubKeys.Users:
                Microsoft.Win32.Registry.Users.OpenSubKey(key)?.Dispose();
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        if (key == null) return;
        switch (type)
        {
            case SubKeys.LocalMachine:
                // DeleteSubKeyTree throws ArgumentException when the key does not exist, so
                // removing a key twice fails on the second call.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key);
                break;
            case SubKeys.CurrentUser:
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key);
                break;
            case SubKeys.CurrentConfig:
                Microsoft.Win32.Registry.CurrentConfig.DeleteSubKeyTree(key);
                break;
            case SubKeys.CurrentClassesRoot:
                Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(key);
                break;
            case SubKeys.Users:
                Microsoft.Win32.Registry.Users.DeleteSubKeyTree(key);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    /// <summary>
    /// Writes data.Value as a string value named data.Key into an existing key; an empty data.Key
    /// targets the default value. A key that does not exist makes the call return silently, so
    /// AddRegistryKeyFromSubKey has to run first when the key may be new.
    /// </summary>
    public static void AddRegistryValueToSubkey(string? key, SubKeys type, KeyValuePair<string, string> data)
    {
        Log.Debug($"Value of key='{key}'");
        Log.Debug($"Value of set value {data.Key} - {data.Value}");
        Log.Debug($"Value of type='{type}'");

        if (!Platform.IsWindows || string.IsNullOrEmpty(key)) return;

        if (type == SubKeys.CurrentClassesRoot)
        {
            Log.Debug("Using CurrentClassRoot");
            // Only the SetValue right is requested, which is enough to write a value.
            using var registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey == null) return;
            // Passing a string makes SetValue store a REG_SZ value, so numbers are written as
            // text.
            registryKey.SetValue(data.Key, data.Value);
            registryKey.Dispose();
        }
        else if (type == SubKeys.CurrentConfig)
        {
            Log.Debug("Using CurrentConfig");
            using var registryKey = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey == null) return;
            registryKey.SetValue(data.Key, data.Value);
        }
        else if (type == SubKeys.CurrentUser)
        {
            Log.Debug("Using CurrentUser");
            using var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey == null) return;
            registryKey.SetValue(data.Key, data.Value);
        }
        else if (type == SubKeys.LocalMachine)
        {
            Log.Debug("Using LocalMachine");
            using var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey == null) return;
            registryKey.SetValue(data.Key, data.Value);
        }
        else if (type == SubKeys.Users)
        {
            Log.Debug("Using Users");
            using var registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey == null) return;
            registryKey.SetValue(data.Key, data.Value);
        }
        else
        {
            throw new NotSupportedException("SubTree not found!");
        }
    }

    /// <summary>
    /// Deletes one named value from an existing key. A missing key returns silently, but a missing
    /// value does not: DeleteValue throws ArgumentException when the value is absent.
    /// </summary>
    public static void RemoveRegistryValueFromSubKey(string? key, SubKeys type, string valueName)
    {
        Log.Debug($"Value of key='{key}'");
        Log.Debug($"ValueName of remove value: {valueName}");
        Log.Debug($"Value of type='{type}'");

        if (!Platform.IsWindows || string.IsNullOrEmpty(key)) return;

        if (type == SubKeys.CurrentClassesRoot)
        {
            Log.Debug("Using CurrentClassRoot");
            using var registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey != null) registryKey.DeleteValue(valueName);
        }
        else if (type == SubKeys.CurrentConfig)
        {
            Log.Debug("Using CurrentConfig");
            using var registryKey = Microsoft.Win32.Registry.CurrentConfig.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey != null) registryKey.DeleteValue(valueName);
        }
        else if (type == SubKeys.CurrentUser)
        {
            Log.Debug("Using CurrentUser");
            using var registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey != null) registryKey.DeleteValue(valueName);
        }
        else if (type == SubKeys.LocalMachine)
        {
            Log.Debug("Using LocalMachine");
            using var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey != null) registryKey.DeleteValue(valueName);
        }
        else if (type == SubKeys.Users)
        {
            Log.Debug("Using Users");
            using var registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(key,
                Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.SetValue);
            if (registryKey != null) registryKey.DeleteValue(valueName);
        }
        else
        {
            throw new NotSupportedException("SubTree not found!");
        }
    }
}
