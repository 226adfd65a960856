/*
 * Runs three embedded SQL script resources one after another as the 5.00.03 update step of the
 * CaptureThis.Core module, then reports success.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;

namespace valreza.VersionUpdater.VersionUpdates._5._00._03;

[Version(major: 5, minor: 00, build: 03, revision: 00, defaultProfileOnly: false, needsToBeInstalled: false)]
[VersionDescription("Performance Optimierungen")]
public class UpdateV_5_00_03 : VersionUpdaterBase
{
    private IProfileService _profileService;

    public override string Module
    {
        get { return "CaptureThis.Core"; }
    }

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
        _profileService = serviceFactory.Get<IProfileService>();

        var profile = _profileService.GetDefaultProfile();

        // The scripts run in this order: performance and log entries, system log entries, then the
        // version script itself. Reaching the result below means none of the three calls threw.
        SqlScriptRunner.RunScriptFile(Resources.PerformanceAndLogEntries);
        SqlScriptRunner.RunScriptFile(Resources.SystemLogEntries);
        SqlScriptRunner.RunScriptFile(Resources.UpdateV_5_00_03);

        IVersionUpdateResult result = new StandardVersionUpdateResult();
        result.Success = true;

        return result;
    }
}
