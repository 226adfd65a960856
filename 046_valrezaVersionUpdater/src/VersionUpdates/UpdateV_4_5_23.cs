/*
 * Brings the database to version 4.5.23 by marking eighteen fields through the helper and then
 * running the versioned SQL script.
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
	[Version(4, 5, 23)]
	[VersionDescription("Update auf 4.5.23 Normalisierung für Feldregeln, Felder und Feldtypen")]
	public class UpdateV_4_5_23 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_23));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
            // Passes true for eight internal names, from TaxRate through VAT3, all through the
            // shared script runner.
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "TaxRate", "AccountingPeriod", "Net", "Net2", "Net3", "VAT", "VAT2", "VAT3");
            // A second call covers ten more names, UserDefined1 to UserDefined10. Together with
            // the call above, that makes eighteen fields, all set before the script below runs.
            CreateFieldHelper.SetIgnoreInStatistic(SqlScriptRunner, true, "UserDefined1", "UserDefined2", "UserDefined3", "UserDefined4", "UserDefined5", "UserDefined6", "UserDefined7", "UserDefined8", "UserDefined9", "UserDefined10");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_23);
            return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
