/*
 * Brings the database to version 4.5.18 by running the single embedded script named after that
 * version.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Constants;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 5, 18)]
	[VersionDescription("Update auf 4.5.18 - LookupTables um LastChangeOn erweitern")]
	public class UpdateV_4_5_18 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_18));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Nothing else happens in this step, so the result depends entirely on the script.
				// Any failure leaves as an exception rather than as Success = false.
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_18);
				return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
