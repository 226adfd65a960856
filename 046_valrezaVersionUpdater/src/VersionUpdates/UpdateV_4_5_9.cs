/*
 * Brings the database to version 4.5.9 by running one embedded SQL script. All of the step's work
 * lives in that script; the method adds no further logic.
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
	[Version(4, 5, 9)]
	[VersionDescription("Anzeige Namen für Felder ohne Dokumenttyp")]
	public class UpdateV_4_5_9 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_9));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_9);

				
				// No path sets Success to false; a failing script can only surface as an
				// exception.
				return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
