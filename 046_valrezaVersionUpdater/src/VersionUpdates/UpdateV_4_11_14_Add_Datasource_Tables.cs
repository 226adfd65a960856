/*
 * Version update step for the "CaptureThis.Core" module that creates the data structures for the
 * new master-data import based on data sources by running one embedded SQL script.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;


namespace valreza.VersionUpdater.VersionUpdates
{
    using valreza.AF.Common.Logging;


    [Version(4, 11, 14, 0, 2, false, false)]
    [VersionDescription("Datenstrukturen für den neuen Stammdatenimport anhand von Datenquellen")]
    public class UpdateV_4_11_14_Add_Datasource_Tables : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_14_Add_Datasource_Tables));

        /// <summary>
        /// The script runs with both flags set to false. An exception from it is not caught here
        /// and reaches the caller, while a run that gets past the script always reports Success =
        /// true.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            //hier die benötigten Tabellen anlegen
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_14_Add_Datasource_Tables, false, false);

            return new StandardVersionUpdateResult { Success = true };
        }

    }

}
