/*
 * Runs the bundled 4.9.2 script. On empty or development databases it then rewrites the
 * translation texts of the three workflow-step user fields. On every database it then gets or
 * creates two text fields, Servicecode and Servicedescription. Nothing is caught, so a failing
 * statement or helper call propagates to the caller.
 */
using System;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 2, 0, 0)]
    [VersionDescription("Dokumentmonitor um Statusdetails erweitern")]
    public class UpdateV_4_9_2 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_2));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_2);
            
            // The same flag pair as in 4.9.0: either an empty database or a development database
            // enables the translation overwrite.
            var isEmptyOrDevDatabase = UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase;
            if (isEmptyOrDevDatabase)
            {
                // TranslationText is a semicolon-separated list of double-quoted "number=text"
                // entries. Each statement replaces the whole value for that field rather than
                // merging into it, and the inner quotes are escaped for the C# string.
                SqlScriptRunner.RunScriptFile("UPDATE Fields SET TranslationText ='\"1031=Ansprechpartner 1\";\"2057=1st Document check\";\"1036=Premier contrôle le document\";' WHERE InternalName = 'WorkflowStep1User'");
                SqlScriptRunner.RunScriptFile("UPDATE Fields SET TranslationText ='\"1031=Ansprechpartner 2\";\"2057=2nd Document check\";\"1036=2nd Documentcheck\";' WHERE InternalName = 'WorkflowStep2User'");
                SqlScriptRunner.RunScriptFile("UPDATE Fields SET TranslationText ='\"1031=Ansprechpartner 3\";\"2057=3rd Document check\";\"1036=3rd Documentcheck\";' WHERE InternalName = 'WorkflowStep3User'");
            }

            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            FieldType textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            
            // Both fields use the Text field type and the same flag arguments, and run whatever
            // the database state.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "Servicecode", "Leistungscode", true, true, default(FieldValueType.Value));
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "Servicedescription", "Leistungsbeschreibung", true, true, default(FieldValueType.Value));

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
