namespace ZalraVan.ElevatedAction.Types;

/// <summary>
/// Exit codes of the elevated helper.
/// </summary>
public enum InternalExitCodes
{
    LegitimateExit = 0,
    ArgumentNotMatching = -2,
    FatalError = -3
}
