/*
 * Brings the database to version 4.5.15 by running the 4.5.15 script and then the 4.5.14 script
 * resource, in that order.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 5, 15)]
	[VersionDescription("Update auf 4.5.15")]
	public class UpdateV_4_5_15 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_15));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_15);
				// The 4.5.14 resource runs a second time here, after the 4.5.15 script has
				// finished.
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_14);
            return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
