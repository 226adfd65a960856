/*
 * Runs eleven SQL scripts. The first ten are numbered steps for the line-item data extension,
 * covering table statistics, ignored tables, references, table structure, duplicate records,
 * statistic configuration, line item types and recommendations. The last is the script resource of
 * version 4.3.9. Success is reported once all of them return.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 0, 0, 0)]
    [VersionDescription("Positionsdatenerweiterung")]
    public class UpdateV_4_4_0 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_4_0));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // The numbered resources run in their numeric order from 1 to 10. An exception in any
            // of them stops the later ones.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_1_StatisticsForTable);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_2_IgnoredTable);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_3_References);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_4_TableStatistics);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_5_TableStructure);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_6_DuplicateRecords);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_7_DuplicateRecords);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_8_TableStatisticConfiguration);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_9_LineItemTypes);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_0_10_FFRecommondations);
            // This is the same resource that UpdateV_4_3_9 runs on its own.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_9);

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
