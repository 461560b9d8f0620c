/*
 * Writes registry entries so that a protocol launches the communication executable found beside
 * this assembly. Execute builds a quoted command line, then uses RegistryAccess under the
 * classes-root subkey to create a main key with an empty named value, and a handler key whose
 * default value is that command. If any of those four calls throws, the exception is kept in
 * CurrentException, ExitCode becomes FatalError and Execute returns false; otherwise ExitCode is
 * LegitimateExit.
 */
using System.Reflection;
using ZalraVan.Core.NamedPipeConnection;
using ZalraVan.ElevatedAction.Types;
using ZalraVan.Windows.Enum;
using ZalraVan.Windows.Logic;

namespace ZalraVan.ElevatedAction.Actions;

public class AddCustomProtocolHandlerAction : IElevatedAction
{
    #region private members

    private ActionTypes _type;
    private int _exitCode;
    private Exception? _exception;

    #endregion



    #region public properties

    public ActionTypes Type
    {
        get => _type;
        set => _type = value;
    }

    public int ExitCode
    {
        get => _exitCode;
        set => _exitCode = value;
    }

    public Exception? CurrentException
    {
        get => _exception;
        set => _exception = value;
    }

    #endregion

    #region constructors

    public AddCustomProtocolHandlerAction()
    {
        Type = ActionTypes.AddCustomProtocolHandlerCommand;
    }

    #endregion

    public bool Execute()
    {
        // Setting path for the executible
        var pathToAssembly = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? throw new InvalidOperationException(), NamedPipeSettings.COMMUNICATION_EXE_NAME);
        // Both parts are quoted so paths with spaces stay whole, e.g. C:\App Dir\x.exe becomes
        // "C:\App Dir\x.exe" "%1", and Windows puts the invoked URI in place of %1.
        pathToAssembly = $"\"{pathToAssembly}\" \"%1\"";

        //executing Win API calls
        try
        {
            //Add command-protocol registration to windows
            RegistryAccess.AddRegistryKeyFromSubKey(NamedPipeSettings.MAIN_REGISTRY_KEY_NAME, SubKeys.CurrentClassesRoot);
            // Only the presence of this named value is set here, so it is written with an empty
            // string.
            RegistryAccess.AddRegistryValueToSubkey(NamedPipeSettings.MAIN_REGISTRY_KEY_NAME, SubKeys.CurrentClassesRoot,
                new KeyValuePair<string, string>(NamedPipeSettings.MAIN_REGISTRY_VALUE_NAME, string.Empty));

            //load key from command to path, latter is also executed in registry
            RegistryAccess.AddRegistryKeyFromSubKey(NamedPipeSettings.MAIN_HANDLER_KEY_NAME, SubKeys.CurrentClassesRoot);
            // The empty name targets the key's default value, which holds the command line to run.
            RegistryAccess.AddRegistryValueToSubkey(NamedPipeSettings.MAIN_HANDLER_KEY_NAME, SubKeys.CurrentClassesRoot,
                new KeyValuePair<string, string>("", pathToAssembly));
        }
        catch (Exception e)
        {
            CurrentException = e;
            // The failure must also go into ExitCode, because Program returns ExitCode and ignores
            // Execute's result.
            ExitCode = (int)InternalExitCodes.FatalError;
            Console.WriteLine("Elevated action {0} failed. Error message is: {1}", "AddCustomProtocolHandlerAction", e.Message);
            return false;
        }

        ExitCode = (int)InternalExitCodes.LegitimateExit;
        return true;
    }
}
