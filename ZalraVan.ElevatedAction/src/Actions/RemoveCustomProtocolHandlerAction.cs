using System;
using ZalraVan.Core.NamedPipeConnection;
using ZalraVan.ElevatedAction.Types;
using ZalraVan.Windows.Enum;
using ZalraVan.Windows.Logic;

namespace ZalraVan.ElevatedAction.Actions
{
    /// <summary>
    /// Elevated action that deletes the "zalravan" key tree under the Classes registry subkey;
    /// Execute reports the outcome by its return value, ExitCode and CurrentException.
    /// </summary>
    public class RemoveCustomProtocolHandlerAction : IElevatedAction
    {
        private ActionTypes _type;
        private int _exitCode;
        private Exception _exception;

        public ActionTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int ExitCode
        {
            get { return _exitCode; }
            set { _exitCode = value; }
        }

        public Exception CurrentException
        {
            get { return _exception; }
            set { _exception = value; }
        }

        public RemoveCustomProtocolHandlerAction()
        {
            Type = ActionTypes.RemoveCustomProtocolHandlerCommand;
        }

        public bool Execute()
        {
            try
            {
                RegistryAccess.RemoveRegistryKeyTreeFromSubKey(NamedPipeSettings.MAIN_REGISTRY_KEY_NAME, SubKeys.CurrentClassesRoot);
            }
            catch (Exception ex)
            {
                CurrentException = ex;
                // FatalError marks a failed removal; success sets LegitimateExit, and the caught
                // exception stays in CurrentException for the caller.
                ExitCode = (int)InternalExitCodes.FatalError;
                Console.WriteLine("Elevated action {0} failed. Error message is: {1}", "RemoveCustomProtocolHandlerAction", ex.Message);
                return false;
            }

            // ExitCode is set only here or in the catch, so it stays 0 until Execute runs.
            ExitCode = (int)InternalExitCodes.LegitimateExit;
            return true;
        }
    }
}
