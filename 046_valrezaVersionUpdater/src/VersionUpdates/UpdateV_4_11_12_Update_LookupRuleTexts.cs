/*
 * Calls UpdateRuleNames once for every lookup table returned by the lookup table service, passing
 * the default profile's id. Tables are processed one at a time, each preceded by a progress
 * message in the UI.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 11, 12, 0, 1)]
    [VersionDescription("Anzeige- und Suchtexte der Wenn-Dann-Regeln aktualisieren")]
    public class UpdateV_4_11_12_Update_LookupRuleTexts : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_12_Update_LookupRuleTexts));



    /// <summary>
    /// Führt das konkrete Versions Update aus
    /// </summary>
    /// <param name="serviceFactory">ServiceFactory für Datenbanktransaktionen</param>
    /// <returns>Ergebnis des Updates</returns>
    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var profileServiceFactory = serviceFactory.Get<IProfileService>();
            var profile = profileServiceFactory.GetDefaultProfile();
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            var lookupRuleService = serviceFactory.Get<ILookupRuleService>();

            foreach(var lookupTable in lookupTableService.GetLookupTables())
            {
                // The message is written before the table's update, so if a table fails, the last
                // message shown names it.
                WriteInfoToUI($"Aktualisiere Wenn-Dann-Regeln für {lookupTable.DisplayName} ...");
                // With no lookup tables the loop is skipped, and the update still reports success.
                lookupRuleService.UpdateRuleNames(lookupTable, profile.Id);
            }

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}
