/*
 * Applies the 4.8.7 update for the CaptureThis.Core module. ExecuteUpdate runs the embedded SQL
 * script, then passes a UpdateV_4_7_12 instance to the base class's ExecuteUpdate overload, and
 * finally writes default custom settings to the default profile and saves it. The internal static
 * helpers build the "UserAssignment" lookup table with its key fields, and attach a database value
 * list over the Users table to a field. The value-list helpers share one sequence: clear the
 * field's old lists and create a new one, define columns, attach and save, reload by Id, then
 * either save again or add fixed rows.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using LookupTable = valreza.Learning.Domain.Entities.Lookup.LookupTable;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 8, 7)]
    [VersionDescription("Benutzerzuweisung & Unterdokumenttyp")]
    public class UpdateV_4_8_7 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_8_7));

        public override string Module => "CaptureThis.Core";

        /// <summary>
        /// The steps run in a fixed order: SQL script, then the 4.7.12 step, then the profile
        /// defaults. No exception is caught, so any failure propagates, and the result is only ever
        /// built with Success = true.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Die Datei muss als Embedded-Ressource in den Projekteigenschaften eingebunden werden!
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_8_7, false, false);
            // Runs only after the 4.8.7 script has completed.
            ExecuteUpdate(serviceFactory, new UpdateV_4_7_12());

            IProfileService profileService = serviceFactory.Get<IProfileService>();
            // Only the default profile receives the defaults set below.
            Profile profile = profileService.GetDefaultProfile();
            SetDefaultValues(profile, profileService);

            return new StandardVersionUpdateResult { Success = true };
        }

        #region Private Methoden

        /// <summary>
        /// Finds the lookup table whose InternalName equals "UserAssignment" (ordinal,
        /// case-sensitive ==), creates and inserts it if missing, and ensures its fields through
        /// CheckUserAssignmentLookupTable. It then updates every table loaded at the start. The
        /// fields named in the check are dereferenced directly, so each of them must exist.
        /// </summary>
        internal static void CreateOrUpdateUserAssignmentLookupTable(IServiceFactory serviceFactory,
            IFieldService fieldService, Profile profile)
        {
            ILookupTableService lookupTableService = serviceFactory.Get<ILookupTableService>();
            IList<LookupTable> lookupTables = lookupTableService.GetLookupTables();

            LookupTable lookupTable = lookupTables.FirstOrDefault(lookupTable => lookupTable.InternalName == "UserAssignment");
            if (lookupTable == null)
            {
                lookupTable = new LookupTable();
                // The new table starts active only when the profile's user-filter setting is true.
                // The setting counts as false when it is absent.
                lookupTable.IsActive = profile.GetCustomSettingValue(ProfileCustomSettingConstants.ENABLE_USER_FILTER, false);
                lookupTable.InternalName = "UserAssignment";
                lookupTable.Name = "Belegzuweisung";
                lookupTable.Prio = 5;
                lookupTable.DisplayNameTranslationContainer.Init("Belegzuweisung");

                // Inserted here so the table exists before CheckUserAssignmentLookupTable adds
                // fields to it and may update it.
                lookupTableService.InsertLookupTable(lookupTable);
            }

            CheckUserAssignmentLookupTable(lookupTable, fieldService, lookupTableService);
            // Updates every table from the initial query, whether changed or not. A table inserted
            // above is not in this list. An existing UserAssignment table is in it, so it is
            // updated here again even if the check already saved it.
            foreach (LookupTable element in lookupTables)
            {
                lookupTableService.UpdateLookupTable(element);
            }
        }

        /// <summary>
        /// Adds the fixed key fields, every doctype field and the AssignedUser virtual field
        /// wherever their Id is not yet present. The table is saved once, and only if something was
        /// added. Example: a table that already holds every field triggers no update. A table
        /// missing only UserDefined1 gets that one field and a single update call.
        /// </summary>
        private static void CheckUserAssignmentLookupTable(LookupTable lookupTable, IFieldService fieldService,
            ILookupTableService lookupTableService)
        {
            Field externalClientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            List<Field> doctypeFields = fieldService.GetDoctypeFields();
            Field senderNoField = fieldService.GetFieldByInternalName("SupplierRefId");
            Field fullTextPage1Field = fieldService.GetFieldByInternalName("FullTextPage1");
            Field fullTextField = fieldService.GetFieldByInternalName("FullText");
            Field userDefinedField = fieldService.GetFieldByInternalName("UserDefined1");
            Field assignedUserField = fieldService.GetFieldByInternalName("AssignedUser");
            bool changeDone = false;

            // All on an empty collection is true, so a table with no fields receives every field
            // below. Fields are matched by Id, not by reference.
            if (lookupTable.Fields.All(x => x.Id != externalClientField.Id))
            {
                lookupTable.Fields.Add(FieldForLookup.Convert(externalClientField));
                changeDone = true;
            }

            if (lookupTable.Fields.All(x => x.Id != senderNoField.Id))
            {
                lookupTable.Fields.Add(FieldForLookup.Convert(senderNoField));
                changeDone = true;
            }

            if (lookupTable.Fields.All(x => x.Id != fullTextPage1Field.Id))
            {
                lookupTable.Fields.Add(FieldForLookup.Convert(fullTextPage1Field));
                changeDone = true;
            }

            if (lookupTable.Fields.All(x => x.Id != fullTextField.Id))
            {
                lookupTable.Fields.Add(FieldForLookup.Convert(fullTextField));
                changeDone = true;
            }

            if (lookupTable.Fields.All(x => x.Id != userDefinedField.Id))
            {
                lookupTable.Fields.Add(FieldForLookup.Convert(userDefinedField));
                changeDone = true;
            }

            // Each check sees the fields added earlier in this method. A doctype field that equals
            // one of the fixed fields, or that appears twice in doctypeFields, is therefore added
            // only once.
            foreach (Field doctypeField in doctypeFields)
            {
                if (lookupTable.Fields.All(x => x.Id != doctypeField.Id))
                {
                    lookupTable.Fields.Add(FieldForLookup.Convert(doctypeField));
                    changeDone = true;
                }
            }

            // AssignedUser is checked against VirtualFields only; its presence in Fields does not
            // count.
            if (lookupTable.VirtualFields.All(x => x.Id != assignedUserField.Id))
            {
                lookupTable.VirtualFields.Add(FieldForLookup.Convert(assignedUserField));
                changeDone = true;
            }

            if (changeDone)
            {
                lookupTableService.UpdateLookupTable(lookupTable);
            }
        }

        /// <summary>
        /// Turns the field into a picker over the Users database table. It clears the field's old
        /// value lists, creates a database list read through the internal connection with a single
        /// Name key column, and attaches and saves it. It then excludes the field from statistics
        /// and training, saves the field, and finally reloads and saves the list again.
        /// </summary>
        internal static void InitAssignedUser(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // The field must already have a stored, positive Id; otherwise the method aborts
            // before any value list is touched.
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            IValueListService valueListService = serviceFactory.Get<IValueListService>();
            // fieldForValueList is passed by ref, so afterwards the variable may refer to a
            // different Field instance. All later changes, and the Update call, apply to that
            // instance.
            ValueList valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList,
                valueListService, ValueListType.Value.Database);

            valueList.ValueListDescription.DbTableName = "Users";
            valueList.ValueListDescription.UseDbConnection = true;
            valueList.ValueListDescription.UseInternalConnection = true;

            // ValueList setzen, damit die IDE versteht, dass die Columns entfernt werden müssen
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Name", "Name", true, true, true, ValueListColumnType.Key, 0, false, false);

            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);

            // Both flags are set on the instance returned through ref and are persisted by the
            // Update on the next line.
            fieldForValueList.IgnoreForStatistic = true;
            fieldForValueList.DoNotShowInTraining = true;
            fieldService.Update(fieldForValueList);

            // Nochmal aus der DB holen, damit die Datenbank Vorgänge richtig ausgeführt werden
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);
            // Saves the freshly loaded copy again. The explicit cast throws InvalidCastException
            // if GetValueList returns something other than a ValueList.
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// Follows the same sequence as InitAssignedUser, but with a list-type value list that has
        /// a key column and a description column. After reloading, it adds three fixed rows.
        /// </summary>
        private void InitSubDoctype(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            IValueListService valueListService = serviceFactory.Get<IValueListService>();

            ValueList valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList,
                valueListService, ValueListType.Value.List);

            // ValueList setzen, damit die IDE versteht, dass die Columns entfernt werden müssen
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false, ValueListColumnType.Key, 0, false, false);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung", true, true, true, ValueListColumnType.Description, 0, false, false);

            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);

            // Nochmal aus der DB holen, damit die Datenbank Vorgänge richtig ausgeführt werden
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);

            // Indices are read by column type from the reloaded list, so the rows use the
            // positions the stored columns actually have.
            int columnIndexKey = valueList.GetColumnIndex(ValueListColumnType.Key);
            int columnIndexDescription = valueList.GetColumnIndex(ValueListColumnType.Description);

            // Each row uses the same text for key and description and carries Client.NonClientId.
            // The key column index is passed as the column used to look for an existing row.
            ValueListHelper.AddRowIfNotExists(valueList, columnIndexKey, ValueListHelper.CreateValueListRow(columnIndexKey, "Kostenrechnung", columnIndexDescription, "Kostenrechnung", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, columnIndexKey, ValueListHelper.CreateValueListRow(columnIndexKey, "Warenrechnung", columnIndexDescription, "Warenrechnung", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, columnIndexKey, ValueListHelper.CreateValueListRow(columnIndexKey, "Speditionsrechnung", columnIndexDescription, "Speditionsrechnung", Client.NonClientId));

            // Valuelist speichern
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// Passes a default value for each custom setting, then persists the profile with one
        /// Update at the end.
        /// </summary>
        private static void SetDefaultValues(Profile profile, IProfileService profileService)
        {
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.EXPORT_WRITE_DOCUMENT, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.EXPORT_WITH_MANDANTNO_AS_SUBDIRECTORY, false);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.EMAIL_IMPORT_SET_CLIENT, true);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.EnableClientRecognition, false);

            var enableClientRecognition = profile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.ShowReceiverRegionControl, enableClientRecognition);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.DOCUMENTMONITOR_ENABLE_CUSTOMINFOFIELDS, false);

            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.OCR_CREATE_TEXTBASED_PDF, false);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.MasterDataSync_IgnoreNonExistingFiles, true);

            // The M suffix makes both tolerances decimal values rather than double.
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Validation_SumTolerance, 0.019M);
            profile.GetCustomSettingAndCreateIfNotSet(ProfileCustomSettingConstants.Validation_ProductTolerance, 0.03M);

            profileService.Update(profile);
        }

        #endregion
    }
}
