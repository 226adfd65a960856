/*
 * Makes sure four text fields for order, delivery, job number and article check states exist, each
 * with a lookup value list of Key and Description columns and the rows NOK and OK. Init decides
 * which fields to process and hands each saved field to InitCheckStates. InitCheckStates rebuilds
 * the list, saves the list and then the field, reloads the list and adds the rows.
 * CreateCombinations builds one extra row for a comma-joined key from the rows of its parts.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.AF.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using IServiceFactory = valreza.AF.Core.Services.IServiceFactory;

namespace valreza.VersionUpdater.VersionUpdates
{
	public static class InitCheckStatesHelper
	{
		public static void Init(IServiceFactory serviceFactory)
		{
			IFieldService fieldService = serviceFactory.Get<IFieldService>();
			IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
			var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
			bool isDatabaseVersionLowerThan4_10_19 = UpdaterSession.Instance.DatabaseVersion < new Version(4, 10, 19);
			bool shouldCreateAllCheckFields = UpdaterSession.Instance.IsDatabaseEmpty
				|| UpdaterSession.Instance.IsDevelopmentDatabase
				|| isDatabaseVersionLowerThan4_10_19;

			// If the update is not forced, the `||` only reaches the name lookup, so only a
			// missing field is processed. GetOrCreate reuses an existing field.
			if (shouldCreateAllCheckFields || fieldService.GetFieldByInternalName("OrderCheckStatus") == null)
			{
				Field orderCheckStatusField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "OrderCheckStatus",
					"Status des Bestellabgleichs", true, true);
				InitCheckStates(serviceFactory, fieldService, orderCheckStatusField);
			}

			if (shouldCreateAllCheckFields || fieldService.GetFieldByInternalName("DeliveryCheckStatus") == null)
			{
				Field deliveryCheckStatusField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "DeliveryCheckStatus",
					"Status des Lieferabgleichs", true, true);
				InitCheckStates(serviceFactory, fieldService, deliveryCheckStatusField);
			}

			if (shouldCreateAllCheckFields || fieldService.GetFieldByInternalName("JobNumberCheckStatus") == null)
			{
				Field jobNumberCheckStatusField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "JobNumberCheckStatus",
					"Status des Auftragsabgleichs", true, true);
				InitCheckStates(serviceFactory, fieldService, jobNumberCheckStatusField);
			}

			if (shouldCreateAllCheckFields || fieldService.GetFieldByInternalName("ArticleCheckStatus") == null)
			{
				Field articleCheckStateField = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, "ArticleCheckStatus",
					"Artikelabgleich Status", true, true);
				InitCheckStates(serviceFactory, fieldService, articleCheckStateField);
			}
		}

		/// <summary>
		/// Init never passes deleteOldValueList, so it stays false there. A field with Id 0 or
		/// below is rejected with OperationCanceledException, because the value list is tied to a
		/// stored field.
		/// </summary>
		private static void InitCheckStates(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList, bool deleteOldValueList = false)
		{
			if (fieldForValueList.Id <= 0)
			{
				throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
			}

			IValueListService valueListService = serviceFactory.Get<IValueListService>();

			// Passed by ref, so the helper may hand back a different field object, which the rest
			// of this method then uses.
			var valueListEntity = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService, ValueListType.Value.StaticScoreLookup, deleteOldValueList);

			// The Key column holds the database-id key and is kept out of search. The Description
			// column is shown in text and in search.
			ValueListHelper.AddOrUpdateValueListColumn(valueListEntity, "Key", "Schlüssel", showValueInText: false, showInAdminConfig: true, displayForSearch: false, valueListColumnType: ValueListColumnType.ClientIdDatabaseIdKey, fieldTypeId: 0);
			ValueListHelper.AddOrUpdateValueListColumn(valueListEntity, "Description", "Bezeichnung", showInAdminConfig: true, showValueInText: true, displayForSearch: true, valueListColumnType: ValueListColumnType.ClientIdDescriptionValue, fieldTypeId: 0);
			// Clearing first leaves the field pointing at exactly this one list.
			fieldForValueList.ValueLists.Clear();
			fieldForValueList.ValueLists.Add(valueListEntity);
			valueListService.InsertOrUpdate(valueListEntity);
			fieldService.Update(fieldForValueList);

			// The list is reloaded from the service after saving. The key and text column indexes
			// are then looked up on the reloaded list by column type, not assumed.
			valueListEntity = (ValueList)valueListService.GetValueList(valueListEntity.Id);

			int keyColumnIndex = valueListEntity.GetColumnIndex(ValueListColumnType.ClientIdDatabaseIdKey);
			int textColumnIndex = valueListEntity.GetColumnIndex(ValueListColumnType.ClientIdDescriptionValue);

			IProfileService profileService = serviceFactory.Get<IProfileService>();
			Learning.Domain.Entities.Profiles.Profile defaultProfile = profileService.GetDefaultProfile();
			// Falls back to 1031 when the default profile has no such setting.
			var languageId = defaultProfile.GetCustomSettingValue<int>(ProfileCustomSettingConstants.TRANSLATION_DEFAULT_LCID, 1031);

			if (languageId == 1031)
			{
				// Each row is added only if no row with that key exists yet, and is tied to
				// Client.NonClientId. Rerunning therefore adds no duplicate rows before the list
				// is saved.
				ValueListHelper.AddRowIfNotExists(valueListEntity, keyColumnIndex, ValueListHelper.CreateValueListRow(keyColumnIndex, "NOK", textColumnIndex, "NOK", Client.NonClientId));
				ValueListHelper.AddRowIfNotExists(valueListEntity, keyColumnIndex, ValueListHelper.CreateValueListRow(keyColumnIndex, "OK", textColumnIndex, "OK", Client.NonClientId));
				valueListService.InsertOrUpdate(valueListEntity);
			}
			else
			{
				ValueListHelper.AddRowIfNotExists(valueListEntity, keyColumnIndex, ValueListHelper.CreateValueListRow(keyColumnIndex, "NOK", textColumnIndex, "NOK", Client.NonClientId));
				ValueListHelper.AddRowIfNotExists(valueListEntity, keyColumnIndex, ValueListHelper.CreateValueListRow(keyColumnIndex, "OK", textColumnIndex, "OK", Client.NonClientId));
				valueListService.InsertOrUpdate(valueListEntity);
			}
		}


		/// <summary>
		/// The key is trimmed as a whole and split on commas; a key with one part does nothing.
		/// Example: " OK,NOK" becomes ["OK","NOK"] and is sorted to "NOK,OK". The parts themselves
		/// are not trimmed.
		/// </summary>
		private static void CreateCombinations(ValueList valueList, int keyColumnIndex, int textColumnIndex, string key)
		{
			var arr = key.Trim().Split(new[] { ',' });
			if (arr.Length > 1)
			{
				key = string.Join(",", arr.OrderBy(x => x));
				List<string> databaseIds = ValueListHelper.GetDatabaseIdsForValueListKeys(valueList, key, Client.NonClientId);

				// A combined key that already has database ids is left alone.
				if (!databaseIds.Any())
				{
					IValueListServiceTemp tempValueListService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();

					List<ValueListRow> newValueListRows = new List<ValueListRow>();
					foreach (var keyPart in arr)
					{
						// A part is matched first against RowsForDb by exact key. Only if that
						// finds nothing does the code look up database ids and fetch the rows by
						// id. int.Parse throws if an id is not numeric.
						var onlyOneKeyPartValueListRow = valueList.RowsForDb.FirstOrDefault(x => x.Values[keyColumnIndex] == keyPart);
						if (onlyOneKeyPartValueListRow != null)
						{
							newValueListRows.Add(onlyOneKeyPartValueListRow);
							continue;
						}

						List<string> databaseIdsKeyPart = ValueListHelper.GetDatabaseIdsForValueListKeys(valueList, keyPart, Client.NonClientId);
						foreach (string databaseId in databaseIdsKeyPart)
						{
							var valueListRowById = tempValueListService.GetValueListRowById(int.Parse(databaseId), valueList);
							if (valueListRowById != null)
							{
								newValueListRows.Add(valueListRowById);
							}
						}
					}

					if (newValueListRows.Any())
					{
						// With rows NOK and OK found, the new row gets the text "NOK & OK" under
						// key "NOK,OK". If no part rows are found, no row is added.
						var text = string.Join(" & ", newValueListRows.Select(x => x.Values[textColumnIndex]));
						ValueListHelper.AddRowIfNotExists(valueList, keyColumnIndex, ValueListHelper.CreateValueListRow(keyColumnIndex, key, textColumnIndex, text, Client.NonClientId));
					}
				}
			}
		}
	}
}
