/*
 * Applies the 4.5.3 SQL resource, which covers multi-line support for fields. The step has no
 * other work and always reports success once the script has run without throwing.
 */
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 3)]
    [VersionDescription("Erweiterung zu Mehrzeiligkeit bei Feldern")]
    public class UpdateV_4_5_3 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_3));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_3);
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module => "CaptureThis.Core";
    }
}
