/*
 * Version 4.5.11 update: it runs its resource script, then two inline statements that set
 * InternalName on LookupTable rows selected by their Name.
 */
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 11, 0, 0, false, false)]
    [VersionDescription("LookupTable + InternalName")]
    public class UpdateV_4_5_11 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_5_11));

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_11);
            // These statements run after the resource script. The WHERE clause matches the stored
            // Name exactly, so rows with any other Name keep their InternalName, and if no row
            // matches, nothing is updated and no error is raised.
            SqlScriptRunner.RunScriptFile("UPDATE [dbo].[LookupTable] SET [InternalName] = 'Accounting'  WHERE [Name] IN ('Kontierung')");
            SqlScriptRunner.RunScriptFile("UPDATE [dbo].[LookupTable] SET [InternalName] = 'ApprovalWorkflow'  WHERE [Name] IN ('Genemigungsworkflow')");

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
