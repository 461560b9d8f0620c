/*
 * Empty event arguments: the class adds no members to EventArgs.
 */
using System;

namespace ZalraVan.Client.Events;

public class OpenViewFromViewEventArgs : EventArgs
{
}
