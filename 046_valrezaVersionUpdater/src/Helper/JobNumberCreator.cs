/*
 * Sets up the job-number fields of a profile and the database value lists behind them, creating or
 * checking each field and then adding or updating the columns of its list. Create drives the run:
 * it resolves the JobNumber field, then, for booking products only, a JobPositionData field, then
 * three MainJobNumber and three JobReference fields, handing each to a private Init method. Every
 * Init method follows one pattern: require a saved field, get or create its Database value list,
 * add or update columns, attach that list as the field's only value list, then save the list
 * before the field. IsBookingProduct, used but not declared here, adds extra columns and the
 * positions field.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates;
using System;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.VersionUpdater.Helper
{
    /// <summary>
    /// Declares no fields of its own; services, UI logging, the profile and flags such as
    /// IsBookingProduct and DatabaseIsEmptyOrIsDeveloperDb are used here but are not declared in
    /// this class.
    /// </summary>
    public class JobNumberCreator : FieldAndValuelistCreatorBase
    {
        /// <summary>
        /// Passes every argument unchanged to the base constructor and adds no setup of its own.
        /// </summary>
        public JobNumberCreator(
            IFieldService fieldService,
            IServiceFactory serviceFactory,
            IFieldTypeService fieldTypeService,
            WriteLog writeInfoToUi,
            IValueListService valueListService,
            Profile profile) : base(fieldService, serviceFactory, fieldTypeService, writeInfoToUi, valueListService, profile)
        {
        }

        /// <summary>
        /// Call order matters: JobNumber is prepared before the MainJobNumber and JobReference
        /// fields, whose lists carry an Auftragsnummer column, and InitMainJobNo links that column
        /// to JobNumber by name. Exceptions from the Init methods are not caught here, so a single
        /// unsaved field or unexpected internal name ends the whole run part way through.
        /// </summary>
        public override void Create()
        {
            // An existing JobNumber field is kept as found unless DatabaseIsEmptyOrIsDeveloperDb
            // is true; only then, or when the lookup returns null, does
            // GetOrCreateFieldByInternalName run with the label Auftragsnummer and a ValueList
            // value type.
            var field = FieldService.GetFieldByInternalName("JobNumber");
            if (field == null || DatabaseIsEmptyOrIsDeveloperDb)
            {
                field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "JobNumber", "Auftragsnummer", false, true, FieldValueType.Value.ValueList);
            }

            // Early exit: if no field could be obtained, or an existing JobNumber field has
            // another value type, Create returns before logging anything and also skips the
            // positions, main job number and reference fields, not just JobNumber.
            if (field == null || field.ValueType.ValueType != FieldValueType.Value.ValueList) return;
            WriteInfoToUi("Erstelle/Prüfe Feld: Auftragsnummer");
            InitJobNumber(field);

            // Only booking products get the JobPositionData field, requested as a repeated field
            // with repeated recognition.
            if (IsBookingProduct)
            {
                var jobPosition =
                    CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "JobPositionData",
                        "Auftragspositionen", repeatedField: true, repeatedRecognition: true,
                        valueType: FieldValueType.Value.ValueList);
                // A null result silently skips InitJobPositions; the rest of Create still runs.
                if (jobPosition != null)
                {
                    WriteInfoToUi("Erstelle Feld: Auftragspositionen");
                    InitJobPositions(jobPosition);
                }
            }

            // Runs after InitJobNumber has saved the list and sets the recognition and export
            // flags again for the JobNumber column whose ColumnName is Auftragsnummer, so that
            // column name must stay in step with the one InitJobNumber adds.
            ValueListHelper.SetUseColumnForRecognition(FieldService, "JobNumber", true,
                x => x.ColumnName == "Auftragsnummer");
            ValueListHelper.SetUseColumnForExport(FieldService, "JobNumber", true,
                x => x.ColumnName == "Auftragsnummer");

            WriteInfoToUi("Erstelle/Prüfe Feld: Auftragsreferenzen");
            // The same local is reused for six fields; each result goes to its Init method only
            // when it is not null, so a field that cannot be obtained is skipped without a
            // message. All six are single-value fields with repeated recognition.
            field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "MainJobNumber1",
                "Hauptauftragsnummer 1", repeatedField: false, repeatedRecognition: true,
                valueType: FieldValueType.Value.ValueList);
            if (field != null) InitMainJobNo(field);

            field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "MainJobNumber2",
                "Hauptauftragsnummer 2", repeatedField: false, repeatedRecognition: true,
                valueType: FieldValueType.Value.ValueList);
            if (field != null) InitMainJobNo(field);

            field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "MainJobNumber3",
                "Hauptauftragsnummer 3", repeatedField: false, repeatedRecognition: true,
                valueType: FieldValueType.Value.ValueList);
            if (field != null) InitMainJobNo(field);

            // The reference fields differ from the main job number fields only in which Init
            // method builds their list; InitJobReference chooses its column from the internal
            // name, so these names must match its switch cases.
            field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "JobReference1",
                "Auftragsreferenz 1", repeatedField: false, repeatedRecognition: true,
                valueType: FieldValueType.Value.ValueList);
            if (field != null) InitJobReference(field);

            field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "JobReference2",
                "Auftragsreferenz 2", repeatedField: false, repeatedRecognition: true,
                valueType: FieldValueType.Value.ValueList);
            if (field != null) InitJobReference(field);

            field = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, FieldService, "JobReference3",
                "Auftragsreferenz 3", repeatedField: false, repeatedRecognition: true,
                valueType: FieldValueType.Value.ValueList);
            if (field != null) InitJobReference(field);
        }

        /// <summary>
        /// Builds the main JobNumber list. The Id check runs before anything is written: a field
        /// whose Id is zero or negative stops the method with OperationCanceledException, and the
        /// same guard opens all four Init methods.
        /// </summary>
        private void InitJobNumber(Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var list = ValueListHelper.GetOrCreateValueList(
                FieldService, fieldForValueList, ValueListService, ValueListType.Value.Database);
            // Runs on the list before any column is added or updated here, so the column calls
            // below work on whatever it leaves behind.
            DefaultFieldAndValuelistCreationHelper.UpdateOldOrganizationalFields(list);

            // Key is the only Integer column in this list and is set up with all three boolean
            // arguments false.
            ValueListHelper.AddOrUpdateValueListColumn(list, "Key", "Schlüssel", false,
                false, false, ValueListColumnType.Integer, 0);
            // Create later flags this column for recognition and export by its name
            // Auftragsnummer, so renaming it here would make those two calls miss it.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Auftragsnummer", "Auftragsnummer", true,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            // These three Hauptauftragsnummer columns carry the same names that InitMainJobNo uses
            // for the control column of each MainJobNumber list.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Hauptauftragsnummer 1", "Hauptauftragsnummer 1",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Hauptauftragsnummer 2", "Hauptauftragsnummer 2",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Hauptauftragsnummer 3", "Hauptauftragsnummer 3",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Absender", "Absender", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);

            // Called once for each of 2, 3, 4 and 5 on every run; here it sits between the base
            // columns and the booking and Aktiv columns, whereas the other Init methods call it
            // after all their columns.
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 2);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 3);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 4);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 5);

            // Booking relevant columns
            if (IsBookingProduct)
            {
                // Booking-only columns; on other products these calls are skipped, and nothing in
                // this method removes such columns from a list that already has them.
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Absender2", "Absender2",
                    controlColumn: false, useForRecognition: true, exportColumn: true,
                    type: ValueListColumnType.Text, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "WKZ", "WKZ",
                    controlColumn: false, useForRecognition: true, exportColumn: true,
                    type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Gesamt Netto", "Gesamt Netto",
                    controlColumn: false,
                    useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Gesamtgewicht Netto", "Gesamtgewicht Netto",
                    controlColumn: false,
                    useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Sperrvermerk", "Sperrvermerk",
                    controlColumn: false,
                    useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Leistungsdatum (Start)", "Leistungsdatum (Start)",
                    controlColumn: false, useForRecognition: true, exportColumn: true,
                    type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Leistungsdatum (Ende)", "Leistungsdatum (Ende)",
                    controlColumn: false, useForRecognition: true, exportColumn: true,
                    type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Handelsklausel", "Handelsklausel",
                    controlColumn: false, useForRecognition: true, exportColumn: true,
                    type: ValueListColumnType.Number, length: 0);

                // Workflow steps
                ValueListHelper.RenameValueListColumn(list, "Ansprechpartner1",
                    "Workflowschritt 1 Benutzer");
                ValueListHelper.RenameValueListColumn(list, "Ansprechpartner2",
                    "Workflowschritt 2 Benutzer");
                ValueListHelper.RenameValueListColumn(list, "Ansprechpartner3",
                    "Workflowschritt 3 Benutzer");
                ValueListHelper.RenameValueListColumn(list, "Ansprechpartner4",
                    "Workflowschritt 4 Benutzer");
                ValueListHelper.RenameValueListColumn(list, "Ansprechpartner5",
                    "Workflowschritt 5 Benutzer");

                // These calls come after the renames of the Ansprechpartner columns so that they
                // act on what the renames produced. The five workflow user columns are used for
                // recognition but not for export.
                ValueListHelper.AddOrUpdateValueListColumn(list, "Workflowschritt 1 Benutzer",
                    "Workflowschritt 1 Benutzer", controlColumn: false, useForRecognition: true,
                    exportColumn: false, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(list, "Workflowschritt 2 Benutzer",
                    "Workflowschritt 2 Benutzer", controlColumn: false, useForRecognition: true,
                    exportColumn: false, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(list, "Workflowschritt 3 Benutzer",
                    "Workflowschritt 3 Benutzer", controlColumn: false, useForRecognition: true,
                    exportColumn: false, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(list, "Workflowschritt 4 Benutzer",
                    "Workflowschritt 4 Benutzer", controlColumn: false, useForRecognition: true,
                    exportColumn: false, type: ValueListColumnType.Number, length: 0);
                ValueListHelper.AddOrUpdateValueListColumn(list, "Workflowschritt 5 Benutzer",
                    "Workflowschritt 5 Benutzer", controlColumn: false, useForRecognition: true,
                    exportColumn: false, type: ValueListColumnType.Number, length: 0);
            }

            // Common columns
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Aktiv", "Aktiv",
                controlColumn: false, useForRecognition: true, exportColumn: false,
                type: ValueListColumnType.Text, length: 0);

            // AllowNonListValues is set to true on every run. Clear followed by Add leaves this
            // list as the field's only value list, dropping any other list attached before, and
            // the list is saved before the field update.
            list.AllowNonListValues = true;
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(list);
            ValueListService.InsertOrUpdate(list);
            FieldService.Update(fieldForValueList);
        }

        /// <summary>
        /// Builds the list for one MainJobNumber field. Its control column is the matching
        /// Hauptauftragsnummer column, chosen from the internal name, and its Auftragsnummer column
        /// is linked to the JobNumber field.
        /// </summary>
        private void InitMainJobNo(Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var list = ValueListHelper.GetOrCreateValueList(
                FieldService, fieldForValueList, ValueListService, ValueListType.Value.Database);
            DefaultFieldAndValuelistCreationHelper.UpdateOldOrganizationalFields(list);

            ValueListHelper.AddOrUpdateValueListColumn(list, "Key", "Schlüssel",
                false, false, false, ValueListColumnType.Integer, 0);

            var mainJobNoColumnName = "";
            // Maps MainJobNumber1 to 3 onto Hauptauftragsnummer 1 to 3; for example MainJobNumber2
            // gives Hauptauftragsnummer 2. Any other internal name throws NotSupportedException
            // carrying that name, after the list has already been got or created and its Key
            // column handled.
            switch (fieldForValueList.InternalName)
            {
                case "MainJobNumber1":
                    mainJobNoColumnName = "Hauptauftragsnummer 1";
                    break;
                case "MainJobNumber2":
                    mainJobNoColumnName = "Hauptauftragsnummer 2";
                    break;
                case "MainJobNumber3":
                    mainJobNoColumnName = "Hauptauftragsnummer 3";
                    break;
                default:
                    throw new NotSupportedException(fieldForValueList.InternalName);
            }

            // The returned column object is changed directly: besides being the control column it
            // gets UseForColumnValueForRecognition set, before the list is saved further down.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, mainJobNoColumnName, mainJobNoColumnName, controlColumn: true, useForRecognition: true,
                exportColumn: true, type: ValueListColumnType.Text, length: 0)
                .UseForColumnValueForRecognition = true;
            var jobColumn = ValueListHelper.AddOrUpdateValueListColumn(
                list, "Auftragsnummer", "Auftragsnummer", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            // The link is set by internal name, so it depends on the field named JobNumber that
            // Create handles first.
            jobColumn.LinkedInternalNameOfField = "JobNumber";

            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Absender", "Absender", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            // Absender2 is added only for booking products, as in InitJobNumber and
            // InitJobReference.
            if (IsBookingProduct)
                ValueListHelper.AddOrUpdateValueListColumn(list, "Absender2",
                "Absender2",
                controlColumn: false, useForRecognition: true, exportColumn: true,
                type: ValueListColumnType.Text, length: 0);
            // Both Leistungsdatum columns are typed Number here, as in every other list in this
            // file.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsdatum (Start)", "Leistungsdatum (Start)", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsdatum (Ende)", "Leistungsdatum (Ende)", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            // Bestellnummer and Lieferscheinnummer appear only in the MainJobNumber and
            // JobReference lists, not in the JobNumber or positions lists.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Bestellnummer", "Bestellnummer", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Lieferscheinnummer", "Lieferscheinnummer",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Aktiv", "Aktiv",
                controlColumn: false, useForRecognition: true, exportColumn: false,
                type: ValueListColumnType.Text, length: 0);

            // Here AllowNonListValues is set before the AddCompanyOrganizationvalreZa calls, not
            // after all columns as in InitJobNumber; both come before the list is saved.
            list.AllowNonListValues = true;
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 2);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 3);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 4);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 5);
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(list);
            ValueListService.InsertOrUpdate(list);
            FieldService.Update(fieldForValueList);

            // After the list and field saves, the list is read back by its Id and saved once more;
            // the cast throws InvalidCastException if GetValueList returns anything other than a
            // ValueList. InitJobNumber and InitJobPositions do not do this second save.
            list = (ValueList)ValueListService.GetValueList(list.Id);
            ValueListService.InsertOrUpdate(list);
        }

        /// <summary>
        /// Builds the list for one JobReference field along the same steps as InitMainJobNo, but
        /// its Auftragsnummer column gets no link to JobNumber and the list also holds all three
        /// Hauptauftragsnummer columns.
        /// </summary>
        private void InitJobReference(Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var list = ValueListHelper.GetOrCreateValueList(
                FieldService, fieldForValueList, ValueListService, ValueListType.Value.Database);
            DefaultFieldAndValuelistCreationHelper.UpdateOldOrganizationalFields(list);

            ValueListHelper.AddOrUpdateValueListColumn(list, "Key", "Schlüssel",
                false, false, false, ValueListColumnType.Integer, 0);

            string requestedColumnName;
            // Maps JobReference1 to 3 onto Auftragsreferenz 1 to 3; requestedColumnName has no
            // initial value, so every case that does not throw must assign it for the code to
            // compile.
            switch (fieldForValueList.InternalName)
            {
                case "JobReference1":
                    requestedColumnName = "Auftragsreferenz 1";
                    break;
                case "JobReference2":
                    requestedColumnName = "Auftragsreferenz 2";
                    break;
                case "JobReference3":
                    requestedColumnName = "Auftragsreferenz 3";
                    break;
                default:
                    throw new NotSupportedException(fieldForValueList.InternalName);
            }

            // As in InitMainJobNo, the chosen column is the control column and gets
            // UseForColumnValueForRecognition set on the returned object.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, requestedColumnName, requestedColumnName, controlColumn: true, useForRecognition: true,
                exportColumn: true, type: ValueListColumnType.Text, length: 0)
                .UseForColumnValueForRecognition = true;

            var jobNoColumn = ValueListHelper.AddOrUpdateValueListColumn(
                list, "Auftragsnummer", "Auftragsnummer", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            // Assigned on every run, so any ReferenceTargetFieldName the column held before is
            // replaced; LinkedInternalNameOfField, which InitMainJobNo sets, is not touched here.
            jobNoColumn.ReferenceTargetFieldName = "";

            // The three Hauptauftragsnummer columns are plain non-control columns here, whereas
            // each is the control column of its own MainJobNumber list.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Hauptauftragsnummer 1", "Hauptauftragsnummer 1",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Hauptauftragsnummer 2", "Hauptauftragsnummer 2",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Hauptauftragsnummer 3", "Hauptauftragsnummer 3",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Absender", "Absender", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            if (IsBookingProduct)
                ValueListHelper.AddOrUpdateValueListColumn(
                    list, "Absender2", "Absender2",
                    controlColumn: false, useForRecognition: true, exportColumn: true,
                    type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsdatum (Start)", "Leistungsdatum (Start)", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsdatum (Ende)", "Leistungsdatum (Ende)", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Bestellnummer", "Bestellnummer", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Lieferscheinnummer", "Lieferscheinnummer",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Aktiv", "Aktiv", controlColumn: false,
                useForRecognition: true, exportColumn: false, type: ValueListColumnType.Text, length: 0);

            list.AllowNonListValues = true;
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 2);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 3);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 4);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 5);
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(list);
            ValueListService.InsertOrUpdate(list);
            FieldService.Update(fieldForValueList);

            // Same read-back and second save as at the end of InitMainJobNo, with the same cast.
            list = (ValueList)ValueListService.GetValueList(list.Id);
            ValueListService.InsertOrUpdate(list);
        }

        /// <summary>
        /// Builds the JobPositionData list; Create calls it only for booking products, which is why
        /// Absender2 is added here without an IsBookingProduct check. Unlike the other lists it
        /// gets no Key column, and it leaves AllowNonListValues as it is, whereas the other three
        /// Init methods set it to true.
        /// </summary>
        private void InitJobPositions(Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var list = ValueListHelper.GetOrCreateValueList(
                FieldService, fieldForValueList, ValueListService, ValueListType.Value.Database);
            DefaultFieldAndValuelistCreationHelper.UpdateOldOrganizationalFields(list);

            // Eindeutige Auftragspositionsnummer is an Integer column and Auftragsnummer here is a
            // Number column, while in the other three lists Auftragsnummer is Text.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Eindeutige Auftragspositionsnummer", "Eindeutige Auftragspositionsnummer", true,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Integer, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Auftragspositionsnummer", "Auftragspositionsnummer", false, true,
                true, ValueListColumnType.Number, 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Auftragsnummer", "Auftragsnummer", true, useForRecognition:
                true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Absender", "Absender", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Absender2", "Absender2", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungscode", "Leistungscode", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsbezeichnung", "Leistungsbezeichnung", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Menge", "Menge", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "WKZ", "WKZ", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Einzelpreis Netto", "Einzelpreis Netto", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Gesamtpreis Netto", "Gesamtpreis Netto", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Gesamtpreis Brutto", "Gesamtpreis Brutto", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Sperrvermerk", "Sperrvermerk", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsdatum (Start)", "Leistungsdatum (Start)", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Leistungsdatum (Ende)", "Leistungsdatum (Ende)", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Number, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Steuerschlüssel", "Steuerschlüssel", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Sachkonto", "Sachkonto",
                controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text,
                length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Kostenstelle", "Kostenstelle", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Kostentraeger", "Kostentraeger", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Projekt", "Projekt", controlColumn: false,
                useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Buchungstext", "Buchungstext", controlColumn:
                false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);

            // Aktiv is the last column added in all four lists and in each is used for recognition
            // but not exported.
            ValueListHelper.AddOrUpdateValueListColumn(
                list, "Aktiv", "Aktiv",
                controlColumn: false, useForRecognition: true, exportColumn: false,
                type: ValueListColumnType.Text, length: 0);

            // As in the other Init methods, the four calls follow all column changes; afterwards
            // the list replaces any value lists on the field and is saved before the field, with
            // no read-back afterwards.
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 2);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 3);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 4);
            DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, 5);
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(list);
            ValueListService.InsertOrUpdate(list);
            FieldService.Update(fieldForValueList);
        }
    }
}
