/*
 * Runs one SQL script whose description concerns split postings through lookups, and reports
 * success once it returns; the same resource is also run from UpdateV_4_3_1.
 */
using System.Data.SqlClient;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 10, 0, 0)]
    [VersionDescription("Splittbuchungen über Lookups")]
    public class UpdateV_4_4_10 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_4_10));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // A throwing script leaves the method with no result built.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_10);

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
