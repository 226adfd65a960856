/*
 * Brings the database to version 4.5.8 by running three scripts and then setting up an
 * AssignedUser field whose value list reads user names from the Users table. The helper method
 * requires the field to have been saved already: it throws if the Id is zero or negative. The
 * value list is saved before the field is updated.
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
	[Version(4, 5, 8)]
	[VersionDescription("Benutzerfilter")]
	public class UpdateV_4_5_8 : VersionUpdaterBase
	{
		  private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_8));

		  public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
		  {
				// Datenbank Umbau
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_8);
				// The 4.5.20 and 4.5.22 script resources run here, right after the 4.5.8 script
				// and in that order, before any field work.
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_20);
				SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_22);

				var fieldService = serviceFactory.Get<IFieldService>();
				var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
				var textType = fieldTypeService.GetFieldTypeByInternalName(Constants.FieldTypeInternalNames.Text);

				// The field is created as a text field, displayed as Benutzer, flagged for
				// completion only, enabled, and given the Activity value type.
				var userField = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "AssignedUser", "Benutzer", onlyOnCompletion: true, isEnabled: true, valueTypeValue: Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Activity);

				InitAssignedUserForCompletionField(serviceFactory, fieldService, fieldTypeService, userField);
				
				return new StandardVersionUpdateResult { Success = true };
		  }
		  public override string Module
		  {
				get { return "CaptureThis.Core"; }
		  }

      /// <summary>
      /// Replaces the field's value lists with one standard list that is backed by the Users table.
      /// The field must already have a positive Id.
      /// </summary>
      private static void InitAssignedUserForCompletionField(IServiceFactory serviceFactory, IFieldService fieldService, IFieldTypeService fieldTypeService, valreza.Learning.Domain.Entities.Recognition.Field userField)
		  {
				// With an Id of 0, for example a field that was never saved, this throws
				// OperationCanceledException and nothing is changed.
				if (userField.Id <= 0)
					 throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

				// Neue Valuelist erstellen:
				var valueListService = serviceFactory.Get<IValueListService>();
				// userField is passed by ref, so after this call the local variable refers to
				// whatever field the helper leaves there.
				var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref userField, valueListService, Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Standard, true);

				// These settings make the list read from the Users table over the internal
				// database connection, with its data cached.
				valueList.ValueListDescription.UseDbConnection = true;
				valueList.ValueListDescription.UseInternalConnection = true;
				valueList.ValueListDescription.DbTableName = "Users";
				valueList.ValueListDescription.CacheData = true;

				// This adds or updates one string column, displayed as Benutzer, keyed by the
				// user-name column constant.
				ValueListHelper.AddOrUpdateValueListColumn(valueList, Constants.UserNamesColumns.Name, "Benutzer", true, true, true, Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.String);

				userField.ValueLists.Add(valueList);


				// The list is saved first, and only then is the field that now references it
				// updated.
				valueListService.InsertOrUpdate(valueList);
				fieldService.Update(userField);


		  }

	}
}
