using System;
using ZalraVan.Client.Enum;

namespace ZalraVan.Client.Events;

/// <summary>
/// A view model's request to show a message box.
/// </summary>
public class MessageBoxRequestEventArgs : EventArgs
{
    public MessageBoxRequestEventArgs(string message, MessageBoxIconType icon = MessageBoxIconType.Information)
    {
        Message = message;
        Icon    = icon;
    }

    public string Message { get; }

    public MessageBoxIconType Icon { get; }
}
