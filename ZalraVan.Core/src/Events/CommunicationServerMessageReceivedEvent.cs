using System;
using System.Collections.Generic;

namespace ZalraVan.Core.Events;

/// <summary>
/// Carries the parts of one message read from the pipe, in the order they arrived.
/// </summary>
public class CommunicationServerMessageReceivedEvent : EventArgs
{
    public CommunicationServerMessageReceivedEvent(List<string> messages)
    {
        Messages = messages;
    }

    public List<string> Messages { get; }
}
