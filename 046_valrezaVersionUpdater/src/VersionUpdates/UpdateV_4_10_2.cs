/*
 * Runs the 4.10.2 script, makes sure a Text field with internal name "DocumentIssue" exists and is
 * attached to all doctypes, and then sets its DoNotShowInTraining flag with a plain SQL statement.
 * The steps depend on their order: the field must exist before either the doctype assignment or
 * the UPDATE can reach it.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 2, 0, 0, false, false)]
    [VersionDescription("Refaktoring und Performance Optimierung Dokumentmonitor Infospalte")]
    public class UpdateV_4_10_2 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_10_2));


        public override string Module => "CaptureThis.Core";


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_2);

            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var fieldService = serviceFactory.Get<IFieldService>();

            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            var docTypeFieldOrder = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "DocumentIssue", "DocumentIssue", createInHaul: true, createInHaul10: true);
            CreateFieldHelper.AddFieldToAllDoctypes(docTypeFieldOrder, false);

            // Passes SQL text instead of a resource; if no field named DocumentIssue existed, the
            // WHERE clause would match no row and nothing would change.
            SqlScriptRunner.RunScriptFile("UPDATE Fields SET DoNotShowInTraining = 1 WHERE InternalName = 'DocumentIssue'");

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}
