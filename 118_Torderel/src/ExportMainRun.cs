/*
 * Runs the accounting export for a profile, but only when its automatic-export setting is true. It
 * rebinds the record service and repository in the IoC kernel, resolves the service, makes sure
 * the target directory named in the profile settings exists, and hands the export to the service.
 * When a second setting is enabled, it then runs the external importer over the same directory
 * through TorderelImporter. Missing or blank directory settings raise OperationCanceledException
 * before anything is exported.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using Torderel.Torderel.Repositories;
using Torderel.Torderel.Services;


using System;
using System.IO;

namespace Torderel
{
    [Programmability("Torderel Export (Rechnungswesen)", 999999)]
    public class ExportMainRun : IExportMainRunProcessing
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ExportMainRun));

        public void Process(Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");

            // Rebind replaces any earlier binding for the interface, so repeated runs do not stack
            // bindings; both bindings must be in place before the Get call below resolves the
            // service and its repository.
            IoC_Kernel.Kernel.Instance.Rebind<IAccountingRecordService>().To<AccountingRecordService>();
            IoC_Kernel.Kernel.Instance.Rebind<IAccountingRecordRepository>().To<AccountingRecordRepository>();
            var accountingRecordService = IoC_Kernel.Kernel.Instance.Get<IAccountingRecordService>();
            // Read with a default of false; the flag is used only by the RunExport call inside the
            // enabled branch.
            var supportSeparatorSign = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.BELEGLING_ENABLED, false);

            //Achtung: wenn die Konstante nicht hinterlegt ist wird der Export nicht gestartet!
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_AUTOMATIC_EXPORT_ENABLED, false))
            {
                // When the setting is absent, the default template "Buchungen {Monat}" is passed
                // through unchanged; the placeholder is not filled in here.
                var firstPartitionTemplate = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_CONFIG_BOOKINGTEXT, "Buchungen {Monat}");
                // Can throw before RunExport is reached, so a bad directory setting aborts the
                // whole export.
                var destinationDirectory = GetAndPrepareDestinationDirectory(profile);
                accountingRecordService.RunExport(destinationDirectory, profile, supportSeparatorSign, firstPartitionTemplate);

                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_KRSTAPV_IN_EXPORT_ENABLED, false))
                {
                    // Runs only after RunExport has returned normally; an exception from the
                    // export skips the importer entirely.
                    CallTorderelImporter(destinationDirectory, profile);
                }
            }
        }

        /// <summary>
        /// A missing key and an empty value are checked separately so each gets its own message. An
        /// existing directory is returned unchanged; a missing one is first passed through
        /// DiskTools.CheckPathAndFixIfWrong, and the path that call returns is both created and
        /// returned, so the export writes to that path rather than to the configured text.
        /// </summary>
        private static string GetAndPrepareDestinationDirectory(Profile profile)
        {
            const string key = ProfileCustomSettingConstants.TORDEREL_BUCHUNGSEXPORTDIR;

            if (!profile.CustomSettings.ContainsKey(key))
            {
                throw new OperationCanceledException("Konstante " + key + " muss in den erweiterten Profileinstellungen definiert sein");
            }

            var destinationDirectory = profile.CustomSettings[key];
            if (String.IsNullOrWhiteSpace(destinationDirectory))
            {
                throw new OperationCanceledException("Konstante " + key + " muss in den erweiterten Profileinstellungen befüllt sein");
            }
            if (!Directory.Exists(destinationDirectory))
            {
                destinationDirectory = DiskTools.CheckPathAndFixIfWrong(destinationDirectory);
                Directory.CreateDirectory(destinationDirectory);
            }

            return destinationDirectory;
        }

        private void CallTorderelImporter(string sourceDirectory, Profile profile)
        {
            if (String.IsNullOrWhiteSpace(sourceDirectory)) throw new ArgumentNullException("sourceDirectory");

            // Defaults to an empty string; RunImport logs a warning and returns in that case, so a
            // missing path setting skips the import without raising an error.
            var importerAppPath = profile.GetCustomSettingValue(ProfileCustomSettingConstants.TORDEREL_KRSTAPV_PATH, "");

            var torderelImporter = new TorderelImporter();
            // With sendMails true, a failure inside RunImport sends a mail and is then rethrown,
            // so the exception leaves Process.
            torderelImporter.RunImport(sourceDirectory, importerAppPath, sendMails: true);
        }
    }
}
