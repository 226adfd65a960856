/*
 * Brings the database to version 4.5.13 by running one embedded SQL script and reporting success.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 5, 13)]
	[VersionDescription("Add Table EmailFilter")]
	public class UpdateV_4_5_13 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_13));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_13);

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
