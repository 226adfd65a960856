/*
 * Runs the 4.4.14 script, then sets AllowNonListValues to 1 on the value lists with internal names
 * OrderNo_ValueList and DeliveryNoteNumber_ValueList.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 14)]
    [VersionDescription("Nicht enthaltene Werte in Werteliste erlauben")]
    public class UpdateV_4_4_14 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_14));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_14);
            // The SQL text is passed inline instead of as a resource. Rows are matched by internal
            // name, so only those two value lists change, and nothing changes if neither exists.
            SqlScriptRunner.RunScriptFile("UPDATE [dbo].[ValueLists] SET [AllowNonListValues] = 1 WHERE [InternalName] = 'OrderNo_ValueList' OR [InternalName] = 'DeliveryNoteNumber_ValueList'");

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
