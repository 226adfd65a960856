/*
 * Runs one embedded SQL script resource through SqlScriptRunner and then reports success; there
 * are no other steps, and the service factory passed in is not used.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;

namespace valreza.VersionUpdater.VersionUpdates._4._11._06
{
    [Version(4, 11, 6)]
    [VersionDescription("SQL View anpassen")]
    public class UpdateV_4_11_06 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_06));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {            
            // Only the resource is passed here, while the calls in UpdateV_4_11_05 and
            // UpdateV_4_11_08 also pass false. An exception from the runner is not caught and
            // leaves ExecuteUpdate without a result.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_06_DocumentMonitor);

            return new StandardVersionUpdateResult { Success = true };
        }
    }
}
