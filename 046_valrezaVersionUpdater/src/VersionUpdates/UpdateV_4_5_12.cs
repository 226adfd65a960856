/*
 * Brings the database to version 4.5.12 by running the embedded script and then three inline SQL
 * statements in order. No path here reports failure, so an error can only leave as an exception.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
	[Version(4, 5, 12)]
	[VersionDescription("Add OriginalDocumentFileName")]
	public class UpdateV_4_5_12 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_12));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_12);
				// This must follow the script above because it reads OriginalDocumentFileName.
				// Only rows where that column is still NULL get DocumentFileName, so values
				// already set are kept and a rerun changes nothing.
				SqlScriptRunner.RunScriptFile("UPDATE [Documents] SET [OriginalDocumentFileName] = [DocumentFileName] WHERE [OriginalDocumentFileName] IS NULL");
				// Both legacy field names are given the same InternalName SenderGLN, so when both
				// rows exist they end up sharing it.
				SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'SenderGLN' WHERE Fieldname = 'KreditorGlnNummer'");
				SqlScriptRunner.RunScriptFile("UPDATE Fields SET InternalName = 'SenderGLN' WHERE Fieldname = 'SupplierGLN'");

				return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
