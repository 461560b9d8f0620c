/*
 * Names the elevated action that an IElevatedAction instance performs.
 */
namespace ZalraVan.ElevatedAction.Types;

public enum ActionTypes
{
    RemoveCustomProtocolHandlerCommand = 0,
    AddCustomProtocolHandlerCommand = 1
}
