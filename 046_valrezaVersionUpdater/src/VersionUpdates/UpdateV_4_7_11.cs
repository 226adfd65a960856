/*
 * Runs the 4.7.11 script and then calls UpdateRuleNames for every lookup table with the default
 * profile's Id. Services come from the global Ninject kernel rather than the passed
 * serviceFactory, which this method does not use. Each table's call is timed and logged.
 */
using System.Diagnostics;
using valreza.AF.Common.Extensions;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 11, 0, 0)]
    [VersionDescription("Übersetzung, Standardwerte und Fehlerbehebungen")]
    public class UpdateV_4_7_11 : VersionUpdaterBase
    {
        #region Private Felder

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_7_11));

        #endregion


        #region Öffentliche Eigenschaften

        public override string Module => "CaptureThis.Core";

        #endregion


        #region Öffentliche Methoden und Operatoren

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_11);

            // The default profile is read once, and its Id is reused for every table.
            var profileService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            var lookupTableService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
            var lookupTables = lookupTableService.GetLookupTables();

            foreach (LookupTable lookupTable in lookupTables)
            {
                // Each table is timed separately, and its duration in milliseconds is logged with
                // its display name; with no lookup tables nothing is logged.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // The rule service is resolved inside the loop, once per table.
                ILookupRuleService lookupRuleService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILookupRuleService>();
                lookupRuleService.UpdateRuleNames(lookupTable, profile.Id);

                sw.Stop();
                _log.InfoFormat("finished for {0} in {1}ms", lookupTable.DisplayName, sw.ElapsedMilliseconds);
            }

            return new StandardVersionUpdateResult {Success = true};
        }

        #endregion
    }
}
