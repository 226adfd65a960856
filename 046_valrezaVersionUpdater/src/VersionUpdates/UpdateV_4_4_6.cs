/*
 * Runs the UpdateV_4_4_6 script, then sets DisableFreeFormRecognition to 0 on every supplier row.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4,4,6,0,0)]
	[VersionDescription("FF-Erkennung für Absender deaktivieren")]
	public class UpdateV_4_4_6 : VersionUpdaterBase
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_6));

		public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		{
			SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_6);
			// The UPDATE has no WHERE clause, so all suppliers get the same value; the
			// interpolated string has no placeholders, so the SQL text is fixed.
			SqlScriptRunner.RunScriptFile($@"UPDATE [dbo].[Suppliers] SET [DisableFreeFormRecognition] = 0");

			return new StandardVersionUpdateResult() { Success = true };
		}

		public override string Module => "CaptureThis.Core";
	}
}
