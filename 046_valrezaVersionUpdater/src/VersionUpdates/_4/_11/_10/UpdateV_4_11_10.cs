/*
 * Applies the 4.11.10 database change by running one embedded SQL script resource through
 * SqlScriptRunner, and turns any exception into a failed result carrying only the exception
 * message instead of letting it propagate.
 */
using System;
using valreza.VersionUpdater.Attributes;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates._4._11._10
{
    [Version(4, 11, 10, 0, 0, false)]
    [VersionDescription("Update auf V4.11.10.000")]
    public class UpdateV_4_11_10 : VersionUpdaterBase
    {
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {

            try
            {
                SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_10_AlterDocumentsTable, false);
            }
            catch (Exception e)
            {
                return new StandardVersionUpdateResult { Success = false, Message = e.Message };
            }
            // Reached only when the script ran without throwing.
            return new StandardVersionUpdateResult() { Success = true };
        }

        public override string Module => "CaptureThis.Core";
    }
}
