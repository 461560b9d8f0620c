/*
 * Thrown by CustomProtocolHandler when its registry precheck fails; carries no message.
 */
using System;

namespace ZalraVan.Windows.Exceptions;

public class RegistryKeyNotPresentException : Exception
{
    public RegistryKeyNotPresentException()
    {
    }
}
