/*
 * Runs the embedded SQL script for 4.7.1 through the inherited SqlScriptRunner and reports success
 * for the "CaptureThis.Core" module; there is no code-side migration step.
 */
using System;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Workflow;
using Ninject;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 7, 1, 0, 0, false, false)]
  [VersionDescription("Update auf 4.7.1 Priorisierung Lookuptabellen")]
  public class UpdateV_4_7_1 : VersionUpdaterBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_1));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // The two false flags are passed the same way as in the other updates. Success is reported
      // unconditionally once the call returns without throwing.
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_1, false, false);

      return new StandardVersionUpdateResult { Success = true };
    }

    public override string Module => "CaptureThis.Core";
  }
}
