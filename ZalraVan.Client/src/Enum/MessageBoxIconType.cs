namespace ZalraVan.Client.Enum;

/// <summary>
/// The icon a message box shows beside its text.
/// </summary>
public enum MessageBoxIconType
{
    Information,
    Exclamationmark
}
