/*
 * Execute runs an action and reports its outcome through ExitCode and CurrentException.
 */
namespace ZalraVan.ElevatedAction.Types;

public interface IElevatedAction
{
    public ActionTypes Type { get; set; }

    public int ExitCode { get; set; }

    public Exception? CurrentException { get; set; }

    bool Execute();
}
