/*
 * Brings the database to version 4.6.1 by running the 4.6.1 script and then the 4.5.19 script
 * resource, in that order.
 */
using System;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;

using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 6, 1)]
	[VersionDescription("4.6.1 - DMS Erkennung / Trainingsordner")]
	public class UpdateV_4_6_1 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_1));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_1);                
                // The 4.5.19 resource runs here, after the 4.6.1 script. No path reports Success =
                // false, so an error can only leave as an exception.
                SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_19);

            return new StandardVersionUpdateResult { Success = true };
		  }

		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
