/*
 * Checks messages that arrive over the named pipe: a substring test for the action, a strict URL
 * pattern check, and a project lookup in the loaded mod store.
 */
using System.Text.RegularExpressions;
using ZalraVan.Core.Data.NetworkRequest;
using ZalraVan.Core.Enum;

namespace ZalraVan.Core.Logic
{
    public class NamedPipeMessageValidation
    {
        public static NamedPipeActionType ValidateActionType(string dataStr)
        {
            if (dataStr.Contains("downloadAction"))
            {
                return NamedPipeActionType.DownloadAction;
            }

            return NamedPipeActionType.None;
        }

        public static bool ValidatePattern(string dataStr)
        {
            // The whole string must be the zalravan download URL followed by 20 to 375 ASCII
            // letters or digits; a 19-character parm, or any trailing text, fails.
            Regex urlValidation = new Regex(@"^zalravan:\/\/downloadAction\/\?parm=([0-9a-zA-Z]{20,375})$");
            return urlValidation.Match(dataStr).Success;
        }

        public static Project? ValidateVellaZoProjectId(string s)
        {
            var emxModel = ModStoreLoader.ModStoreContent.GetProjectById(s);

            if (emxModel != null)
            {
                if (emxModel.Id == s)
                {
                    return emxModel;
                }
            }

            return null;
        }
    }
}
