/*
 * Runs the bundled 4.9.1 script and then sets the ExecutionAreasCSV of every lookup table to
 * Completion plus RecognitionPrePostProcessing. For booking installations it then overwrites the
 * ERP and Sender rows with their own area lists. Each statement is run with the extra true
 * argument and its returned row count is checked. A count of zero or less only writes a warning to
 * the UI; the update always reports success.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 1, 0, 0)]
    [VersionDescription("Volldurchläufe übersetzen + Geschäftsregeln um Ausführungsbereich erweitern + Auftragsabgleich, LogEntries um Fehlerklassen erweitern")]
    public class UpdateV_4_9_1 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_1));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_1);

            // There is no WHERE clause, so every row gets this default. It must run before the ERP
            // and Sender statements, which overwrite it for those two rows.
            int rowsAffected = SqlScriptRunner.RunScriptFile("UPDATE [dbo].[LookupTable] SET [ExecutionAreasCSV] = 'Completion;RecognitionPrePostProcessing', [LastChangeOn] = GETDATE()", true);
            if (rowsAffected <= 0)
            {
                WriteInfoToUI("WARN - Lookuptables not updated!");
            }

            var profileService = serviceFactory.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();
            if (defaultProfile.IsBookingProduct())
            {
                // Only the ERP row gets both validation areas in addition to the defaults.
                rowsAffected = SqlScriptRunner.RunScriptFile("UPDATE [dbo].[LookupTable] SET [ExecutionAreasCSV] = 'Completion;RecognitionPreValidation;RecognitionPostValidation;RecognitionPrePostProcessing', [LastChangeOn] = GETDATE() WHERE InternalName = 'ERP'", true);
                if (rowsAffected <= 0)
                {
                    WriteInfoToUI("WARN - Lookuptables not updated!");
                }

                // Sender ends up with RecognitionPreValidation and RecognitionPrePostProcessing
                // but no Completion.
                rowsAffected = SqlScriptRunner.RunScriptFile("UPDATE [dbo].[LookupTable] SET [ExecutionAreasCSV] = 'RecognitionPreValidation;RecognitionPrePostProcessing', [LastChangeOn] = GETDATE() WHERE InternalName = 'Sender'", true);
                if (rowsAffected <= 0)
                {
                    WriteInfoToUI("WARN - Lookuptables not updated!");
                }
            }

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
