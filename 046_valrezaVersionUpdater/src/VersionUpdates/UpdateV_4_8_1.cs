/*
 * Runs the 4.7.10 and 4.7.11 bundled scripts, then its own 4.8.1 script. It then flags a fixed
 * list of tax and EU-acquisition fields as ignored for statistics and tells the statistic service
 * to ignore each of them for all suppliers. A name with no matching field is skipped. A field that
 * is already flagged is not saved again but is still passed to the statistic service. Nothing here
 * catches exceptions, so a failing script or service call propagates.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 8, 1, 0, 0)]
    [VersionDescription("Empfängertraining")]
    public class UpdateV_4_8_1 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_1));


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The three scripts run in this order, before any field lookups.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_10);

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_11);


            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_8_1);

            var fieldService = serviceFactory.Get<IFieldService>();

            var fieldStatisticIgnoreList = new List<Field>();
            var fieldNameList = new[]
            {
                "EUErwerb", 
                "EUErwerb_Suchfeld", 
                
                "UStG14", 
                "UStG14_Text",
                "TaxRate",
                "TaxRateKey",
                "TaxRateKey1",
                "TaxRateKey2",
                "TaxRateKey3",
            };
            foreach (var fieldName in fieldNameList)
            {
                var field = fieldService.GetFieldByInternalName(fieldName);
                // Internal names that don't exist on this database are skipped entirely, including
                // in the statistic loop.
                if (field == null)
                {
                    continue;
                }

                // The field is collected before the flag check, so fields that were already
                // ignored still get AddIgnoringFieldForAllSuppliers.
                fieldStatisticIgnoreList.Add(field);
                if (field.IgnoreForStatistic)
                {
                    continue;
                }

                // Update is called only when the flag actually changes.
                field.IgnoreForStatistic = true;
                fieldService.Update(field);
            }

            var statisticService = serviceFactory.Get<IStatisticService>();
            foreach (var field in fieldStatisticIgnoreList)
            {
                _log.InfoFormat("AddIgnoringFieldForAllSuppliers: '{0}'", field);
                statisticService.AddIgnoringFieldForAllSuppliers(field.Id);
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
