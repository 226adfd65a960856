/*
 * Brings the database to version 4.5.24 by running the versioned script and then passing two text
 * fields to the field helper. The services come from the static Ninject kernel rather than from
 * the factory argument, so the kernel must already be set up when this runs.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 24)]
    [VersionDescription("Verbesserte Mandanten Erkennung & Volltext & Volltext Seite 1")]
    public class UpdateV_4_5_24 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_24));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Datenbank Umbau
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_24);

            // Kernel.Instance is resolved through Ninject's Get extension. The serviceFactory
            // parameter goes unused in this method.
            var fieldService = Kernel.Instance.Get<IFieldService>();
            var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
            // The text field type is looked up once and shared by both helper calls below.
            var textType = fieldTypeService.GetFieldTypeByInternalName(Constants.FieldTypeInternalNames.Text);

            // Each call pairs an internal name with its display name. Here FullText is shown as
            // Volltext, and FullTextPage1 as Volltext Seite 1.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "FullText", "Volltext");
            CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "FullTextPage1", "Volltext Seite 1");

            return new StandardVersionUpdateResult { Success = true };
        }
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
