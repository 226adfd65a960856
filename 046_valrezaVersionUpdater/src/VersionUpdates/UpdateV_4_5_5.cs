/*
 * Brings the database to version 4.5.5 by running the versioned script and then passing five
 * e-mail fields to the field helper. The field and field-type services come from the factory. The
 * text field type is looked up once by its internal-name constant and shared by every helper call.
 * The script runs first, so these calls see the schema it leaves behind.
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
	[Version(4, 5, 5)]
	[VersionDescription("Barcode Konfigurationen")]
	public class UpdateV_4_5_5 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_5));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_5);

				// Both services are resolved from the factory passed in, not from a static kernel.
				var fieldService = serviceFactory.Get<IFieldService>();
				var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
				var textType = fieldTypeService.GetFieldTypeByInternalName(Constants.FieldTypeInternalNames.Text);

				// For all five fields, the internal name and the display name are the same string,
				// for example EmailSubject and EmailSubject.
				CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "EmailSubject", "EmailSubject");
				CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "EmailBody", "EmailBody");
				CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "EmailFromName", "EmailFromName");
				CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "EmailFrom", "EmailFrom");
				CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "EmailTo", "EmailTo");

				return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }
	}
}
