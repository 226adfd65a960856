/*
 * Brings the database to version 4.5.22 by first changing one field flag through the helper and
 * then running the versioned SQL script.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 5, 22)]
	[VersionDescription("Update auf 4.5.22 Normalisierung für Feldregeln, Felder und Feldtypen")]
	public class UpdateV_4_5_22 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_22));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
            // Passing false for the single internal name TaxRate happens before the script. This
            // way the script runs against the already-changed flag.
            CreateFieldHelper.SetVirtual(SqlScriptRunner, false, "TaxRate");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_22);
            return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
