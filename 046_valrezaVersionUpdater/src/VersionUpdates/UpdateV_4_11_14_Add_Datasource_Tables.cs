using System;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core;
using valreza.AF.Core.Services;
using valreza.AF.Presentation.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.SQL;
using valreza.CaptureThis.Common.Tools;
using valreza.Data.DAL;
using valreza.ImportExport;
using valreza.Learning.Core.Extensions.FieldBehaviour;
using valreza.Learning.Core.FieldDef.Enums;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Settings;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Capture;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Core.Services.Repositories;
using valreza.Learning.Core.Services.Settings;
using valreza.Learning.Core.Services.Settings.Repositories;
using valreza.Learning.Domain.Activities.DocumentRuleActivities.Description;
using valreza.Learning.Domain.DTO.ClientCommands;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.RuleSet;
using valreza.Learning.Domain.Entities.Settings;
using valreza.Learning.Domain.Exceptions;
using valreza.Learning.Domain.ValueObjects.Lookups;
using valreza.Learning.Domain.ValueObjects.RuleSet;
using valreza.Learning.Domain.Values;
using valreza.Learning.Service.Recognition;
using valreza.Learning.Service.Recognition.Logic.Service;
using valreza.Learning.Service.Recognition.Services;
using valreza.Learning.Service.Recognition.Services.Validators;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.Workflow.Core.Services;


namespace valreza.VersionUpdater.VersionUpdates
{
    using valreza.AF.Common.Logging;

    using Version = valreza.VersionUpdater.Attributes.Version;

    /// <summary>
    /// Registers this step as version 4.11.14 for the module below; the meaning of the remaining
    /// attribute arguments is defined by the attribute, not here.
    /// </summary>
    [Version(4, 11, 14, 0, 2, false, false)]
    [VersionDescription("Datenstrukturen für den neuen Stammdatenimport anhand von Datenquellen")]
    public class UpdateV_4_11_14_Add_Datasource_Tables : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_14_Add_Datasource_Tables));

        /// <summary>
        /// Creates the tables for the data-source based master-data import by running the embedded
        /// SQL script. Success is reported unconditionally, so a failure only surfaces if the
        /// script runner throws.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            //hier die benötigten Tabellen anlegen
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_14_Add_Datasource_Tables, false, false);

            // No check of the script result is made; reaching this line means the run did not
            // throw.
            return new StandardVersionUpdateResult { Success = true };
        }

    }

}
