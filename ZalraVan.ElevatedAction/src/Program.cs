/*
 * Picks an elevated action from the first command-line argument, runs it, waits five seconds and
 * returns the action's ExitCode as the process exit code. A missing or unknown argument returns
 * ArgumentNotMatching and runs nothing.
 */
using ZalraVan.ElevatedAction.Actions;
using ZalraVan.ElevatedAction.Types;
using ZalraVan.Windows.Enum;
using ZalraVan.Windows.Logic;

namespace ZalraVan.ElevatedAction;

internal class Program
{
    private static int Main(string[] args)
    {
        //Check argument 1
        var firstArgument = args.Length > 0 ? args[0] : null;

        IElevatedAction? action = firstArgument switch
        {
            "AddCustomProtocolHandlerCommand" => new AddCustomProtocolHandlerAction(),
            "RemoveCustomProtocolHandlerCommand" => new RemoveCustomProtocolHandlerAction(),
            _ => null,
        };

        if (action is null)
        {
            Console.WriteLine("Found no appropriate elevated action");
            return (int)InternalExitCodes.ArgumentNotMatching; // Undefined argument
        }

        Console.WriteLine("Running elevated action...");
        // The bool result is discarded, so success or failure reaches the caller only through
        // ExitCode.
        action.Execute();
        Thread.Sleep(5000);

        return action.ExitCode;
    }
}
