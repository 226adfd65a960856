/*
 * Migrates a database to organization levels 3 to 7. It runs three embedded SQL scripts and
 * creates a Text field with a value list for each level. It then copies clients into the level 3
 * list, and repoints receiver department, contact and workflow user fields to the level 5 and
 * level 6 lists, copying rows when the old list differs. The copy and repoint steps share one
 * dictionary of normalized column values, keyed by field type and regex source, and ExecuteUpdate
 * turns each entry into special formats at the end. The steps depend on their order, because later
 * ones look up the lists and fields that earlier ones create.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Domain;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._4._11._02
{
    /// <summary>
    /// The first three attribute arguments match the _4._11._02 namespace and the UpdateV_4_11_02
    /// script resources that ExecuteUpdate runs; the remaining arguments are passed through to the
    /// updater as they stand.
    /// </summary>
    [Version(4, 11, 2, 0, 1, false, false)]
    [VersionDescription("Erstelle Organisationsebenen")]
    public class UpdateV_4_11_Create_ValueLists_CompanyOrganizationvalreZa : VersionUpdaterBase
    {
        /// <summary>
        /// Written to only in the catch block of CreateNewCompanyOrganizationvalreZaValueList;
        /// every other step lets its exceptions pass up to the updater unlogged.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_Create_ValueLists_CompanyOrganizationvalreZa));

        /// <summary>
        /// Nothing here catches exceptions, so a failure in any script or step ends the update with
        /// that exception. When control reaches the end, the result is always Success = true, even
        /// if a step found nothing to do, such as a missing level 3 list.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The three script resources run in this fixed order before any field or value list is
            // created through the services, so everything below works on the database as the
            // scripts leave it.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_02, false, false);

            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_02_Edit_sp_InsertAddressWithMapping, false, false);
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_02_CreateInternalViewForValuelist, false, false);

            // Must come before the copy and repoint steps. The copy step looks up
            // CompanyOrganizationvalreZa3_ValueList and quietly does nothing if it is missing. The
            // repoint step reads ValueLists[0] and ValueListIds[0] of the
            // CompanyOrganizationvalreZa5 and CompanyOrganizationvalreZa6 fields.
            this.CreateNewCompanyOrganizationvalreZaValueList(serviceFactory);

            // Shared accumulator. Both following calls add to the same lists through
            // TryGetValue-or-Add, so values for one identifier from the level 3 copy and from the
            // department and contact imports end up in one list. Nothing reads it until both calls
            // have returned.
            Dictionary<SpecialFormatSourceIdentifier, List<string>> normalizedValuesByFieldType = new Dictionary<SpecialFormatSourceIdentifier, List<string>>();
            // Runs before the repoint step. Rows imported there write a client's ExternalNumber
            // into the CompanyOrganizationalUnit3 column, and that is the same value this step
            // uses as the key of each level 3 row.
            this.CopyMandantenToCompanyOrganizationvalreZa3(serviceFactory, normalizedValuesByFieldType);
            this.ChangeValueListForDepartmentAndContactUsers(serviceFactory, normalizedValuesByFieldType);

            this.WriteInfoToUI("Erstelle Sonderformate für kopierte Firmen Organisationsebenen Daten.");
            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            // Makes one CreateAndUpdateSpecialFormats call per identifier, passing every value
            // collected for it. The lists are passed exactly as collected: AddRange in the earlier
            // steps does not remove repeats, so one value can appear several times.
            foreach (KeyValuePair<SpecialFormatSourceIdentifier, List<string>> specialFormatByFieldType in normalizedValuesByFieldType)
            {
                SpecialFormatFieldType fieldType = specialFormatByFieldType.Key.FieldType;
                RegexListElementSource regexSource = specialFormatByFieldType.Key.RegexSource;
                List<string> value = specialFormatByFieldType.Value;
                fieldTypeService.CreateAndUpdateSpecialFormats(fieldType, value, regexSource);
            }

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Public entry point for one level field. Only names with the CompanyOrganizationvalreZa
        /// prefix are accepted, and the name is also used as the translation key.
        /// </summary>
        public void CreateOrUpdateCompanyOrganizationvalreZaField(string internalName)
        {
            // The prefix check is the only validation. "CompanyOrganizationvalreZa8" passes and
            // "Department" throws ArgumentOutOfRangeException. A null name throws
            // NullReferenceException here, because StartsWith is called on it.
            if (!internalName.StartsWith("CompanyOrganizationvalreZa"))
            {
                throw new ArgumentOutOfRangeException(internalName + " is not " + "CompanyOrganizationvalreZa");
            }

            // This entry point takes no service factory, so it resolves one from the global
            // Ninject kernel. ExecuteUpdate, by contrast, receives its factory from the updater.
            var serviceFactory = AF.Common.IoC_Kernel.Kernel.Instance.Get<IServiceFactory>();

            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            // All level fields are created with the field type whose internal name is "Text", the
            // same as in CreateNewCompanyOrganizationvalreZaValueList.
            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            // internalName is passed both as the field name and as the translation key.
            // InitCompanyOrganizationvalreZa is handed over as the callback, so this path builds
            // its list the same way as the update. The column branches in
            // AddOrUpdateValueListColumn match only list names
            // CompanyOrganizationvalreZa3_ValueList to CompanyOrganizationvalreZa7_ValueList, so
            // any other name gets only the shared columns.
            StandardBookingSettings.CreateFieldAndValueListIfNotExits(
                null,
                serviceFactory,
                fieldService,
                textFieldType,
                internalName,
                internalName,
                FieldValueType.Value.MultiValueRepeating,
                InitCompanyOrganizationvalreZa);
        }

        /// <summary>
        /// Creates the level 3 to 7 fields and lists if they are missing. Any error is logged and
        /// rethrown, so the update stops before later steps run.
        /// </summary>
        private void CreateNewCompanyOrganizationvalreZaValueList(IServiceFactory serviceFactory)
        {
            // The five calls run in ascending level order. If one throws, the later levels are not
            // created, and rethrowing stops ExecuteUpdate before the copy and repoint steps.
            try
            {
                var fieldService = serviceFactory.Get<IFieldService>();
                var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
                var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

                // Creates the field and its list only if they do not exist yet. Each call gets
                // InitCompanyOrganizationvalreZa as the callback that builds the list, with the
                // same arguments for every level apart from the name and translation key.
                StandardBookingSettings.CreateFieldAndValueListIfNotExits(
                    null,
                    serviceFactory,
                    fieldService,
                    textFieldType,
                    "CompanyOrganizationvalreZa3",
                    TranslationKeys.CompanyOrganizationvalreZa3,
                    FieldValueType.Value.MultiValueRepeating,
                    InitCompanyOrganizationvalreZa);

                StandardBookingSettings.CreateFieldAndValueListIfNotExits(
                    null,
                    serviceFactory,
                    fieldService,
                    textFieldType,
                    "CompanyOrganizationvalreZa4",
                    TranslationKeys.CompanyOrganizationvalreZa4,
                    FieldValueType.Value.MultiValueRepeating,
                    InitCompanyOrganizationvalreZa);

                StandardBookingSettings.CreateFieldAndValueListIfNotExits(
                    null,
                    serviceFactory,
                    fieldService,
                    textFieldType,
                    "CompanyOrganizationvalreZa5",
                    TranslationKeys.CompanyOrganizationvalreZa5,
                    FieldValueType.Value.MultiValueRepeating,
                    InitCompanyOrganizationvalreZa);

                StandardBookingSettings.CreateFieldAndValueListIfNotExits(
                    null,
                    serviceFactory,
                    fieldService,
                    textFieldType,
                    "CompanyOrganizationvalreZa6",
                    TranslationKeys.CompanyOrganizationvalreZa6,
                    FieldValueType.Value.MultiValueRepeating,
                    InitCompanyOrganizationvalreZa);

                StandardBookingSettings.CreateFieldAndValueListIfNotExits(
                    null,
                    serviceFactory,
                    fieldService,
                    textFieldType,
                    "CompanyOrganizationvalreZa7",
                    TranslationKeys.CompanyOrganizationvalreZa7,
                    FieldValueType.Value.MultiValueRepeating,
                    InitCompanyOrganizationvalreZa);
            }
            catch (Exception ex)
            {
                // Logs the exception, and the bare throw that follows rethrows it with its
                // original stack trace, so the updater still sees the failure.
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// List-building callback for CreateFieldAndValueListIfNotExits. It needs an already stored
        /// field. It gets or creates a list of type WithoutCountryColumn, adds or updates that
        /// list's columns, and links the list to the field if the field has none. It then saves the
        /// list, saves the field and returns the list.
        /// </summary>
        private static IValueList InitCompanyOrganizationvalreZa(
            Field fieldForValueList,
            IServiceFactory serviceFactory,
            IFieldService fieldService)
        {
            // An Id of zero or less means the field has not been stored yet, for example a new
            // Field with Id 0. The callback then cancels with OperationCanceledException instead
            // of creating a list for it.
            if (fieldForValueList.Id <= 0)
            {
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            }

            IValueListService valueListService = serviceFactory.Get<IValueListService>();

            IValueList orgaLevel = ValueListHelper.GetOrCreateValueList(
                fieldService,
                fieldForValueList,
                valueListService,
                ValueListType.Value.WithoutCountryColumn,
                true);

            // Columns are added or updated before InsertOrUpdate, so a single write stores the
            // list together with its full column set.
            AddOrUpdateValueListColumn(orgaLevel, serviceFactory);

            // The list is added only when the field has none. A field that already holds another
            // list keeps it, but orgaLevel is still stored and returned.
            if (fieldForValueList.ValueLists.Count == 0)
            {
                fieldForValueList.ValueLists.Add(orgaLevel);
            }

            // The list is written first and the field second, so the field update runs after the
            // list's columns are stored.
            valueListService.InsertOrUpdate(orgaLevel);
            fieldService.Update(fieldForValueList);
            return orgaLevel;
        }

        private static void AddOrUpdateValueListColumn(
            IValueList orgaLevel,
            IServiceFactory serviceFactory)
        {
            // The CAN_USE_QUANETRO setting of the default profile falls back to false when it is
            // not set. It decides which columns are used for recognition below.
            var profile = serviceFactory.Get<IProfileService>()
                .GetDefaultProfile();
            var canUseQuanetro = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);

            IFieldTypeService fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var translationService = AF.Common.IoC_Kernel.Kernel.Instance.Get<Translation.Service.ITranslationService>();

            // Number is used for recognition for Quanetro or level 3; otherwise Description is. The
            // two flags are always opposite.
            ValueListColumnDescription newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Number",
                "Nummer",
                canUseQuanetro || orgaLevel.InternalName == "CompanyOrganizationvalreZa3_ValueList",
                columnType: ValueListColumnType.Number);

            // Worked case for the two opposite flags: for CompanyOrganizationvalreZa4_ValueList
            // without Quanetro, Number gets false and Description gets true. For
            // CompanyOrganizationvalreZa3_ValueList, Number gets true and Description gets false.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Description",
                "Beschriftung",
                !canUseQuanetro && orgaLevel.InternalName != "CompanyOrganizationvalreZa3_ValueList",
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Description").Id); // Firma wird bei den gelernten Werten mit Nummer abgespeichert

            // Synonym column for Description, of type SearchWords and tied to the same Description
            // field type. Its recognition flag is always false.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "DescriptionSynonyms",
                "Beschriftung Synonyme",
                false,
                true,
                false,
                ValueListColumnType.SearchWords,
                fieldTypeService.GetFieldTypeByInternalName("Description").Id);

            // For the Company column, useColumnValueForRecognition is true only on the level 3
            // list and false on levels 4 to 7.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Company",
                "Firma",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Company").Id,
                useColumnValueForRecognition: orgaLevel.InternalName == "CompanyOrganizationvalreZa3_ValueList"); // nicht bei allen, weil sonst Firmennamen kollidieren können

            // Company synonyms follow the same rule as Company: recognition is switched on only
            // for the level 3 list.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "CompanySynonyms",
                "Firma Synonyme",
                false,
                true,
                false,
                ValueListColumnType.SearchWords,
                fieldTypeService.GetFieldTypeByInternalName("Company").Id,
                useColumnValueForRecognition: orgaLevel.InternalName == "CompanyOrganizationvalreZa3_ValueList");

            // Salutation, title, first name and surname are Internal columns, each tied to the
            // field type looked up by name. They pass no useColumnValueForRecognition argument.
            // Every lookup must find its field type, because .Id is read directly from the result.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Salutation",
                "Anrede",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Salutation").Id);

            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Title",
                "Titel",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Title").Id);

            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "FirstName",
                "Vorname",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Firstname").Id);

            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Surname",
                "Nachname",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Surname").Id);

            // Address columns are used for recognition only for level 5 under Quanetro.
            bool useMoreRecognitionFields = canUseQuanetro && orgaLevel.InternalName == "CompanyOrganizationvalreZa5_ValueList";
            // Street, Zipcode and City share useMoreRecognitionFields. Worked case: Quanetro on
            // and level 5 gives true, while Quanetro off, or any other level, gives false.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Street",
                "Straße",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Street").Id,
                useColumnValueForRecognition: useMoreRecognitionFields);

            // Street synonyms are SearchWords tied to the Street field type. Unlike Street, they
            // pass no recognition flag.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "StreetSynonyms",
                "Straße Synonyme",
                false,
                true,
                false,
                ValueListColumnType.SearchWords,
                fieldTypeService.GetFieldTypeByInternalName("Street").Id); // hier kein useColumnValueForRecognition da zu viele Ergebnisse

            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Zipcode",
                "PLZ",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("ZipCode").Id,
                useColumnValueForRecognition: useMoreRecognitionFields);

            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "City",
                "Ort",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("City").Id,
                useColumnValueForRecognition: useMoreRecognitionFields);

            // Country is tied to its field type like the address columns above, but it passes no
            // recognition flag, so useMoreRecognitionFields does not apply to it.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Country",
                "Land",
                false,
                true,
                true,
                ValueListColumnType.Internal,
                fieldTypeService.GetFieldTypeByInternalName("Country").Id);

            // Email is a Number-typed column with no field type, and it is added to every level.
            newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Email",
                "Email",
                false,
                true,
                true,
                ValueListColumnType.Number);

            // Level 3 is the top level. It gets its own CompanyOrganizationalUnit3 key column plus
            // second-number, tax and bank columns, which no other level receives.
            if (orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa3_ValueList"))
            {
                // Passes only a name and a translation key, so every other column setting takes
                // the helper's defaults. The returned column's display name is then overridden.
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit3",
                    TranslationKeys.CompanyOrganizationalUnit3);
                // Replaces the key column's display text for locale ids 1031 and 2057 with the two
                // labels shown. The same two calls follow every level's own key column below.
                newVlCol.DisplayNameTranslationContainer.SetText(1031, "Schlüssel");
                newVlCol.DisplayNameTranslationContainer.SetText(2057, "Key");

                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "Number2",
                    "Nummer2",
                    columnType: ValueListColumnType.Number);

                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "SalesTaxId",
                    "UmsatzsteuerId",
                    columnType: ValueListColumnType.Number);

                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "TaxNumber",
                    "Steuernummer",
                    columnType: ValueListColumnType.Number);

                // With a count of 5 this adds 15 columns: Iban, AccountNumber and BankCode, then
                // "Iban 2" through "BankCode 5".
                CreateBankColumns(orgaLevel, 5);
            }
            // Each block from here on adds the previous level's unit as an organization-unit typed
            // column and the current level's unit as the key. The blocks overlap, so
            // CompanyOrganizationalUnit4 on level 5 first gets the plain key call and then the
            // OrganizationUnit4 call. Because the blocks run in ascending order, the typed call
            // always comes last for such a column.
            if (orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa4_ValueList")
                || orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa5_ValueList")
                || orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa6_ValueList")
                || orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa7_ValueList"))
            {
                // Levels 4 to 7 all hold the level 3 unit as a non-key column typed
                // OrganizationUnit3. Imported rows write a client's ExternalNumber into this
                // column.
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit3",
                    TranslationKeys.CompanyOrganizationalUnit3,
                    false,
                    true,
                    false,
                    ValueListColumnType.OrganizationUnit3); // 3 wird bei 4,5,6,7 als Spalte hinzugefügt weil:
                // --> die Ebene 3 muss angezeigt werden aber gleichzeitig soll auch Ebene 4 als primary gelten (aber man kann nur eines mit ValueListColumnType.PrimaryKey markieren)

                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit4",
                    TranslationKeys.CompanyOrganizationalUnit4);
                // The display name set here is set on the column returned by the plain call. On
                // levels 5 to 7, the next block then calls the helper again for this same column
                // name.
                newVlCol.DisplayNameTranslationContainer.SetText(1031, "Schlüssel");
                newVlCol.DisplayNameTranslationContainer.SetText(2057, "Key");
            }
            // Levels 5, 6 and 7 get the level 4 unit as an OrganizationUnit4 column and
            // CompanyOrganizationalUnit5 as their key.
            if (orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa5_ValueList")
                || orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa6_ValueList")
                || orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa7_ValueList"))
            {
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit4",
                    TranslationKeys.CompanyOrganizationalUnit4,
                    false,
                    true,
                    false,
                    ValueListColumnType.OrganizationUnit4); // hier kann Ebene 4 als primary gelten für 5,6,7 + muss als Spalte angezeigt werden
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit5",
                    TranslationKeys.CompanyOrganizationalUnit5);
                newVlCol.DisplayNameTranslationContainer.SetText(1031, "Schlüssel");
                newVlCol.DisplayNameTranslationContainer.SetText(2057, "Key");
            }
            // Levels 6 and 7 get the level 5 unit as an OrganizationUnit5 column and
            // CompanyOrganizationalUnit6 as their key.
            if (orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa6_ValueList")
                || orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa7_ValueList"))
            {
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit5",
                    TranslationKeys.CompanyOrganizationalUnit5,
                    false,
                    true,
                    false,
                    ValueListColumnType.OrganizationUnit5);
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit6",
                    TranslationKeys.CompanyOrganizationalUnit6);
                newVlCol.DisplayNameTranslationContainer.SetText(1031, "Schlüssel");
                newVlCol.DisplayNameTranslationContainer.SetText(2057, "Key");
            }
            // Only level 7 reaches this block. It ends with CompanyOrganizationalUnit6 typed
            // OrganizationUnit6 and CompanyOrganizationalUnit7 as its key.
            if (orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa7_ValueList"))
            {
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit6",
                    TranslationKeys.CompanyOrganizationalUnit6,
                    false,
                    true,
                    false,
                    ValueListColumnType.OrganizationUnit6);
                newVlCol = ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    "CompanyOrganizationalUnit7",
                    TranslationKeys.CompanyOrganizationalUnit7);
                newVlCol.DisplayNameTranslationContainer.SetText(1031, "Schlüssel");
                newVlCol.DisplayNameTranslationContainer.SetText(2057, "Key");
            }
        }

        /// <summary>
        /// Adds one unnumbered set of IBAN, account number and bank code columns, then numbered
        /// sets for 2 up to countBankColumns. A count below 2 leaves only the unnumbered set. Every
        /// column is of type Number.
        /// </summary>
        private static void CreateBankColumns(
            IValueList orgaLevel,
            int countBankColumns)
        {
            ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "Iban",
                "IBAN",
                columnType: ValueListColumnType.Number);
            ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "AccountNumber",
                "Kontonummer",
                columnType: ValueListColumnType.Number);
            ValueListHelper.AddOrUpdateValueListColumn(
                orgaLevel,
                "BankCode",
                "Bankleitzahl",
                columnType: ValueListColumnType.Number);

            // Numbering starts at 2 because the unnumbered set counts as the first. The
            // interpolation {"Iban"} simply yields Iban, so the column names come out as "Iban 2",
            // "AccountNumber 2" and so on.
            for (int i = 2; i <= countBankColumns; i++)
            {
                ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    $"{"Iban"} {i}",
                    $"IBAN {i}",
                    columnType: ValueListColumnType.Number);
                ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    $"{"AccountNumber"} {i}",
                    $"Kontonummer {i}",
                    columnType: ValueListColumnType.Number);
                ValueListHelper.AddOrUpdateValueListColumn(
                    orgaLevel,
                    $"{"BankCode"} {i}",
                    $"Bankleitzahl {i}",
                    columnType: ValueListColumnType.Number);
            }
        }

        /// <summary>
        /// Skipped entirely under Quanetro. Otherwise DepartmentAtReceiver moves to the level 5
        /// field's lists. ContactAtReceiver, WorkflowAccessGroup, WorkflowStep1User to
        /// WorkflowStep5User and, with Jalretor, three more workflow fields move to the level 6
        /// field's lists. Old names are then swapped for new ones in the MASTERDATA_GLOBAL_FIELDS
        /// setting, and the profile is saved only if that list changed.
        /// </summary>
        private void ChangeValueListForDepartmentAndContactUsers(
            IServiceFactory serviceFactory,
            Dictionary<SpecialFormatSourceIdentifier, List<string>> normalizedValuesByFieldType)
        {
            var profileService = serviceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();
            var canUseQuanetro = profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);

            // Under Quanetro the fields are left untouched and the profile is not changed.
            if (canUseQuanetro)
            {
                // Quanetro hat eigene Logik
                return;
            }

            // Set once the level 5 swap or any level 6 swap has changed the global field list. It
            // alone decides whether the profile is written back.
            bool isDirty = false;

            // A working copy of the global field names. It is edited in memory and written back
            // only at the end, so checks against it see the earlier removals.
            List<string> mastersyveVioFields = profile.GetCustomSettingValues(
                    ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS)
                .ToList();

            var fieldService = serviceFactory.Get<IFieldService>();

            // "CompanyOrganizationvalreZa5" "DepartmentAtReceiver"
            var newValueListField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa5");
            // GetFieldByInternalName may return null. The callee returns early on null, and the ?.
            // operator in the check below turns a missing field into a null name that matches no
            // entry unless the list itself holds null.
            var oldValueListField = fieldService.GetFieldByInternalName("DepartmentAtReceiver");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            // For level 5 the swap is one to one: the old name is removed and
            // CompanyOrganizationvalreZa5 is appended at once.
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                mastersyveVioFields.Add(newValueListField.InternalName);
                isDirty = true;
            }

            // "CompanyOrganizationvalreZa6" "ContactAtReceiver","WorkflowAccessGroup", "WorkflowStep1User","WorkflowStep2User","WorkflowStep3User","WorkflowStep4User","WorkflowStep5User"
            bool isDirtyUserFields = false;
            // newValueListField now stays on the level 6 field for every remaining call, including
            // the Jalretor ones.
            newValueListField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa6");
            oldValueListField = fieldService.GetFieldByInternalName("ContactAtReceiver");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            // Level 6 swaps only remove old names and raise isDirtyUserFields. The single
            // CompanyOrganizationvalreZa6 entry is added after all of them.
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            // WorkflowAccessGroup only gets repointed. Its name is not among the five the
            // display-in-search step accepts, so it is not passed to that step.
            oldValueListField = fieldService.GetFieldByInternalName("WorkflowAccessGroup");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            oldValueListField = fieldService.GetFieldByInternalName("WorkflowStep1User");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            // Must follow the repoint call. The display step returns unless this field's first
            // value list id already equals the level 6 field's and the name is one of
            // WorkflowStep1User to WorkflowStep5User.
            this.ChangeValueListDisplayInSearchForWorkflowUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            oldValueListField = fieldService.GetFieldByInternalName("WorkflowStep2User");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            this.ChangeValueListDisplayInSearchForWorkflowUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            oldValueListField = fieldService.GetFieldByInternalName("WorkflowStep3User");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            this.ChangeValueListDisplayInSearchForWorkflowUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            oldValueListField = fieldService.GetFieldByInternalName("WorkflowStep4User");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            this.ChangeValueListDisplayInSearchForWorkflowUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            oldValueListField = fieldService.GetFieldByInternalName("WorkflowStep5User");
            this.ChangeValueListForDepartmentsAndContactUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            this.ChangeValueListDisplayInSearchForWorkflowUsers(
                newValueListField,
                oldValueListField,
                serviceFactory,
                profile,
                normalizedValuesByFieldType);
            if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
            {
                mastersyveVioFields.Remove(oldValueListField.InternalName);
                isDirtyUserFields = true;
            }

            // "Jalretor"
            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_JALRETOR, false))
            {
                // The three Jalretor workflow fields are handled only when CAN_USE_JALRETOR is
                // set. They are repointed and swapped like the others but skip the display step.
                oldValueListField = fieldService.GetFieldByInternalName("JalretorWorkflowStep1User");
                this.ChangeValueListForDepartmentsAndContactUsers(
                    newValueListField,
                    oldValueListField,
                    serviceFactory,
                    profile,
                    normalizedValuesByFieldType);
                if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
                {
                    mastersyveVioFields.Remove(oldValueListField.InternalName);
                    isDirtyUserFields = true;
                }

                oldValueListField = fieldService.GetFieldByInternalName("JalretorWorkflowStep2User");
                this.ChangeValueListForDepartmentsAndContactUsers(
                    newValueListField,
                    oldValueListField,
                    serviceFactory,
                    profile,
                    normalizedValuesByFieldType);
                if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
                {
                    mastersyveVioFields.Remove(oldValueListField.InternalName);
                    isDirtyUserFields = true;
                }

                oldValueListField = fieldService.GetFieldByInternalName("JalretorWorkflowStep3User");
                this.ChangeValueListForDepartmentsAndContactUsers(
                    newValueListField,
                    oldValueListField,
                    serviceFactory,
                    profile,
                    normalizedValuesByFieldType);
                if (mastersyveVioFields.Contains(oldValueListField?.InternalName))
                {
                    mastersyveVioFields.Remove(oldValueListField.InternalName);
                    isDirtyUserFields = true;
                }
            }

            // Worked case: if ContactAtReceiver and WorkflowStep2User were both in the list, both
            // are removed and CompanyOrganizationvalreZa6 is added once. If none was present, the
            // list gains nothing.
            if (isDirtyUserFields)
            {
                mastersyveVioFields.Add(newValueListField.InternalName); // den New nur zur Liste hinzufügen wenn mindestens ein Old enhalten war.
                isDirty = true;
            }

            if (isDirty)
            {
                // Stores the edited names under MASTERDATA_GLOBAL_FIELDS and saves the profile.
                // This runs only if some name changed, so a profile with none of the old fields is
                // not touched.
                profile.SetCustomSettingValues(
                    ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS,
                    mastersyveVioFields);
                profileService.Update(profile);
            }
        }

        /// <summary>
        /// Makes the Description column of the level 6 list visible in search for workflow step
        /// user fields that already share that list. It then saves the workflow field, and only
        /// when a column actually changed.
        /// </summary>
        private void ChangeValueListDisplayInSearchForWorkflowUsers(
            Field oeField,
            Field valueListField,
            IServiceFactory serviceFactory,
            Profile profile,
            Dictionary<valreza.Learning.Domain.Entities.CI.SpecialFormatSourceIdentifier, List<string>> normalizedValuesByFieldType)
        {
            // Returns for a missing field, a field without list ids, a field whose first list
            // differs from the level 6 field's, or a name outside WorkflowStep1User to
            // WorkflowStep5User. The level 6 field must have at least one list id for the
            // comparison.
            if (valueListField == null
                || valueListField.ValueListIds.Count <= 0
                || valueListField.ValueListIds[0] != oeField.ValueListIds[0]
                || (valueListField.InternalName != "WorkflowStep1User"
                    && valueListField.InternalName != "WorkflowStep2User"
                    && valueListField.InternalName != "WorkflowStep3User"
                    && valueListField.InternalName != "WorkflowStep4User"
                    && valueListField.InternalName != "WorkflowStep5User"))
            {
                return;
            }

            // Works on the level 6 field's first list object, so the change is made on that list's
            // column descriptions.
            IValueList value = oeField.ValueLists[0];
            this.WriteInfoToUI("Setze Beschreibung sichtbar in Suche für '" + valueListField.InternalName + "' zu Werteliste '" + oeField.InternalName + "'.");
            bool isDirty = false;
            foreach (ValueListColumnDescription valueListColumnDescription in value.ValueListDescription
                .ValueListColumnDescriptions)
            {
                // The name match ignores letter case, so columns named "Description" and
                // "description" are both treated the same.
                if (!valueListColumnDescription.ColumnName.Equals("Description", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Columns already shown in search are skipped, so on a second run nothing is dirty
                // and no update follows.
                if (valueListColumnDescription.DisplayForSearch)
                {
                    continue;
                }

                valueListColumnDescription.DisplayForSearch = true;
                isDirty = true;
            }

            if (!isDirty)
            {
                return; // kein dirty --> kein Update
            }

            // The changed list is written only through the field update. The field gets the level
            // 6 field's ValueLists before IFieldService.Update stores it.
            valueListField.ValueLists = oeField.ValueLists;
            var fieldService = serviceFactory.Get<IFieldService>();
            fieldService.Update(valueListField);
        }

        /// <summary>
        /// Repoints one field to the level N field's lists. For DepartmentAtReceiver and
        /// ContactAtReceiver that still point elsewhere, it first copies column settings and rows
        /// from the old list into the new one. Normalized values of the columns used for
        /// recognition are then added to the shared dictionary.
        /// </summary>
        private void ChangeValueListForDepartmentsAndContactUsers(
            Field oeField,
            Field valueListField,
            IServiceFactory serviceFactory,
            Profile profile,
            Dictionary<SpecialFormatSourceIdentifier, List<string>> normalizedValuesByFieldType)
        {
            if (valueListField == null)
            {
                return; // kann null sein, da das Feld nicht verwendet wird.
            }
            // This message is written for every non-null field, even when only the repoint below
            // takes place.
            this.WriteInfoToUI("Setze Importtabelle für Werteliste '" + valueListField.InternalName + "' auf '" + oeField.InternalName + "'.");
            // The data copy happens only when the old field has a list, its first list id differs
            // from the new one's, and it is one of the two receiver fields. A field that already
            // points at the new list therefore imports nothing.
            if (valueListField.ValueListIds.Count > 0
                && valueListField.ValueListIds[0] != oeField.ValueListIds[0]
                && (valueListField.InternalName == "DepartmentAtReceiver"
                    || valueListField.InternalName == "ContactAtReceiver"))
            {
                this.WriteInfoToUI("Übertrage Wertelisteneinstellungen und Daten von Werteliste '" + valueListField.InternalName + "' zu Werteliste '" + oeField.InternalName + "'.");
                IValueList oldValueList = valueListField.ValueLists[0];

                IValueList newValueList = oeField.ValueLists[0];

                // Maps old column names to new ones. The key column maps to the new list's key
                // column and ExportWert maps to Number. Dictionary.Add throws on a repeated key,
                // so an old key column named ExportWert or Description would stop the update here.
                Dictionary<string, string> columnNamesMapping = new Dictionary<string, string>();
                columnNamesMapping.Add(oldValueList.GetKeyColumnName(), newValueList.GetKeyColumnName());
                columnNamesMapping.Add("ExportWert", "Number");

                // With Jalretor the old columns are found by column type, not by name. The old
                // Number column becomes Description, SearchWords becomes DescriptionSynonyms, and
                // the Internal column becomes Email.
                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_JALRETOR, false))
                {
                    // Under Jalretor, the old columns are found through GetByColumnType. A type
                    // the old list lacks gives null and simply adds no mapping.
                    ValueListColumnDescription description = oldValueList.ValueListDescription.GetByColumnType(ValueListColumnType.Number);
                    if (description != null)
                    {
                        columnNamesMapping.Add(description.ColumnName, "Description");
                    }
                    description = oldValueList.ValueListDescription.GetByColumnType(ValueListColumnType.SearchWords);
                    if (description != null)
                    {
                        columnNamesMapping.Add(description.ColumnName, "DescriptionSynonyms");
                    }
                    description = oldValueList.ValueListDescription.GetByColumnType(ValueListColumnType.Internal);
                    if (description != null)
                    {
                        columnNamesMapping.Add(description.ColumnName, "Email");
                    }
                }
                else
                {
                    // Without Jalretor the old names are fixed. A name the old list does not have
                    // is ignored, because both loops below only act on columns that exist on the
                    // old list.
                    columnNamesMapping.Add("Description", "Description");
                    columnNamesMapping.Add("SearchWords", "DescriptionSynonyms");
                    columnNamesMapping.Add("Synonyms", "CompanySynonyms");
                }

                // Keyed by the new column name, with the old column's settings as the value. Two
                // old columns mapped to the same new name would make Add throw.
                Dictionary<string, ColumnSettings> newColumns
                    = new Dictionary<string, ColumnSettings>();
                foreach (ValueListColumnDescription description in oldValueList.ValueListDescription
                    .ValueListColumnDescriptions)
                {
                    if (!columnNamesMapping.ContainsKey(description.ColumnName))
                    {
                        continue;
                    }

                    ColumnSettings settings = new ColumnSettings();
                    // The recognition flag is worked out by the old column against the old list,
                    // before any row moves, and is stored next to the old column description.
                    settings.UseForRecognition = description.UseColumnValueForRecognition(oldValueList);
                    settings.ColumnDescription = description;
                    newColumns.Add(columnNamesMapping[description.ColumnName], settings);
                }

                List<ValueListColumnDescription> valueListColumnDescriptions
                    = new List<ValueListColumnDescription>();
                foreach (ValueListColumnDescription description in newValueList.ValueListDescription
                    .ValueListColumnDescriptions)
                {
                    // New columns without a mapped old column keep the settings that
                    // AddOrUpdateValueListColumn gave them.
                    if (!newColumns.TryGetValue(description.ColumnName, out var setting))
                    {
                        continue;
                    }

                    // Copies the old column's search, display, grouping, order, export and case
                    // settings onto the matching new column. Name, type and field type ids stay
                    // those of the new list.
                    description.UseForColumnValueForRecognition = setting.UseForRecognition;
                    description.DisplayForSearch = setting.ColumnDescription.DisplayForSearch;
                    description.IncludeNullValueInSearch = setting.ColumnDescription.IncludeNullValueInSearch;
                    description.ShowValueInText = setting.ColumnDescription.ShowValueInText;
                    description.UseForGroup = setting.ColumnDescription.UseForGroup;
                    description.GridViewColumnOrder = setting.ColumnDescription.GridViewColumnOrder;
                    description.WriteToExport = setting.ColumnDescription.WriteToExport;
                    description.IgnoreCase = setting.ColumnDescription.IgnoreCase;

                    // Replaces the column's display-name container with a clone of itself. If the
                    // clone is not a DisplayNameTranslationContainer, the cast gives null and the
                    // original container stays.
                    var info
                        = description.DisplayNameTranslationContainer.Clone() as DisplayNameTranslationContainer;
                    if (info != null)
                    {
                        description.DisplayNameTranslationContainer = info;
                    }

                    // Only new columns used for recognition are collected. They later feed the
                    // normalized values into the shared dictionary.
                    if (setting.UseForRecognition)
                    {
                        valueListColumnDescriptions.Add(description);
                    }
                }

                var valueListService = serviceFactory.Get<IValueListService>();
                // The cache is built from the new list before any rows are added. An old row whose
                // key is already in the new list, for example from an earlier run, is skipped
                // below.
                IDatabaseSearchCache oldCache = valueListService.CreateDatabaseSearchCache(newValueList, false);
                // RowsForDb is reset, so the Update that follows carries only the rows created in
                // this loop.
                newValueList.RowsForDb = new List<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow>();
                IValueListServiceTemp valueListServiceTemp
                    = serviceFactory.Get<IValueListServiceTemp>();
                var clientService = serviceFactory.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();

                // Daten importieren

                foreach (valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow row in valueListServiceTemp.LoadRows(oldValueList))
                {
                    string keyColumnName = oldValueList.GetKeyColumnName();
                    int keyColumnIndex = oldValueList.GetColumnIndex(keyColumnName);
                    // A null key value is looked up as an empty string. Any hit in the new list's
                    // cache skips the row.
                    if (oldCache.GetEntryByKey(row.Values[keyColumnIndex]?.ToString() ?? "", -1, null, true) != null)
                    {
                        continue;
                    }
                    valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow newRow
                        = new valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow();
                    // Each copied row is a new row marked New. It takes the group flag, group id
                    // and client id from the old row, but not the old row's id.
                    newRow.State = valreza.CaptureThis.Common.Recognition.ValueLists.ValueListElementDataState.New;
                    newRow.IsGroup = row.IsGroup;
                    newRow.GroupId = row.GroupId;
                    newRow.ClientId = row.ClientId;
                    // Rows that belong to a client get that client's ExternalNumber in the
                    // CompanyOrganizationalUnit3 column. It is the same value used as the key of
                    // that client's level 3 row. If the client is not found, the column stays
                    // unset.
                    if (newRow.ClientId != valreza.Learning.Domain.Entities.Addresses.Clients.Client.NonClientId)
                    {
                        var client = clientService.Get(newRow.ClientId);
                        if (client != null)
                        {
                            var orgaCol = newValueList.GetColumnIndex("CompanyOrganizationalUnit3");
                            newRow.Values[orgaCol] = client.ExternalNumber;
                        }

                    }

                    // Einzelne Werte mappen
                    foreach (KeyValuePair<string, string> columnNameMapping in columnNamesMapping)
                    {
                        // A mapping is applied only if its old column exists. The new column index
                        // must then resolve, since the value is written at that index without a
                        // check.
                        if (oldValueList.Columns.Any(c => c.ColumnName == columnNameMapping.Key))
                        {
                            int oldColIdx = oldValueList.GetColumnIndex(columnNameMapping.Key);
                            int newColIdx = newValueList.GetColumnIndex(columnNameMapping.Value);
                            newRow.Values[newColIdx] = row.Values[oldColIdx];
                        }
                    }

                    newValueList.RowsForDb.Add(newRow);
                }

                // Änderungen in DB schreiben
                valueListService.Update(newValueList);

                // Normalized values are looked up only after the new list has been updated with
                // the imported rows.
                var normalizedValueListService
                    = serviceFactory.Get<valreza.Learning.Core.IServices.IValueListNormalizedValuesService>();
                var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
                foreach (ValueListColumnDescription valueListColumn in valueListColumnDescriptions)
                {
                    // Columns with no field type id, or a first id of zero or less, add nothing to
                    // the dictionary.
                    if (valueListColumn.FieldTypeIds == null
                        || valueListColumn.FieldTypeIds.Count <= 0
                        || valueListColumn.FieldTypeIds[0] <= 0)
                    {
                        continue;
                    }

                    // Only columns whose first field type is a SpecialFormatFieldType are
                    // collected. The as cast turns any other type into null.
                    SpecialFormatFieldType specialFormatFieldType = fieldTypeService.GetFieldtype(valueListColumn.FieldTypeIds[0]) as SpecialFormatFieldType;
                    if (specialFormatFieldType == null)
                    {
                        continue;
                    }

                    // SearchWords columns go under ValueListSearchWordColumns and every other
                    // column under ValueListColumns. The same field type can therefore have two
                    // separate entries.
                    var regexListElementSource = valueListColumn.ValueListColumnType == ValueListColumnType.SearchWords
                        ? RegexListElementSource.ValueListSearchWordColumns
                        : RegexListElementSource.ValueListColumns;

                    var identifier = new SpecialFormatSourceIdentifier(
                        specialFormatFieldType,
                        regexListElementSource);
                    // Gets or creates the list for this identifier in the shared dictionary, so
                    // values from several columns and calls accumulate in one list.
                    if (!normalizedValuesByFieldType.TryGetValue(identifier, out var values))
                    {
                        values = new List<string>();
                        normalizedValuesByFieldType.Add(identifier, values);
                    }

                    // Looks up the normalized values by the column's index in the new list and the
                    // new list's id. A null result adds nothing.
                    ValueListNormalizedValueList normalizedValues = normalizedValueListService.FindByColumnIdx(
                        newValueList.GetColumnIndex(valueListColumn.ColumnName),
                        newValueList.Id);
                    if (normalizedValues != null)
                    {
                        values.AddRange(normalizedValues.Select(x => x.NormalizedValue));
                    }
                }
            }
            // Every non-null field is repointed and saved here, whether or not rows were copied.
            // For workflow fields this is the only change this method makes.
            valueListField.ValueLists = oeField.ValueLists;
            var fieldService = serviceFactory.Get<IFieldService>();
            fieldService.Update(valueListField);
        }

        /// <summary>
        /// Adds a row to the level 3 list for each client whose ExternalNumber is not yet a key
        /// there, fills it from the client and its first address, and saves all new rows in one
        /// update. It then collects normalized Company and CompanySynonyms values. If the list does
        /// not exist, it does nothing.
        /// </summary>
        private void CopyMandantenToCompanyOrganizationvalreZa3(
            IServiceFactory serviceFactory,
            Dictionary<SpecialFormatSourceIdentifier, List<string>> normalizedValuesByFieldType)
        {
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var valueListService = serviceFactory.Get<IValueListService>();
            IValueList value = valueListService.GetValueListByName("CompanyOrganizationvalreZa3_ValueList", false);
            if (value != null)
            {
                this.WriteInfoToUI("Übertrage Mandanten in 'CompanyOrganizationvalreZa3_ValueList'.");
                Profile profile = serviceFactory.Get<IProfileService>()
                    .GetDefaultProfile();

                // Reads the raw setting text and checks for the level 3 field name in any letter
                // case. Any setting text that contains "companyorganizationvalreza3" switches all
                // new rows to the shared client id.
                bool useGlobalWerte = profile
                    .GetCustomSettingValue(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, "")
                    .ToLower().Contains("CompanyOrganizationvalreZa3".ToLower());

                // Built before any row is added, so only rows already stored are found. A client
                // whose ExternalNumber is already a key is skipped.
                IDatabaseSearchCache oldCache = valueListService.CreateDatabaseSearchCache(value, false);
                List<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow> rowsForDb = new List<valreza.CaptureThis.Common.Recognition.ValueLists.ValueListRow>();
                // The client's ExternalNumber goes into the list's PrimaryKey column. Rows
                // imported for levels 5 and 6 repeat that same value in
                // CompanyOrganizationalUnit3.
                int valueListColumnIndex = value.GetColumnIndex(ValueListColumnType.PrimaryKey);

                var clientService = serviceFactory.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                var clients = clientService.GetClients();
                foreach (var client in clients)
                {
                    if (oldCache.GetEntryByKey(client.ExternalNumber, -1, null, true) != null)
                    {
                        continue;
                    }

                    var row = ValueListHelper.CreateValueListRow(valueListColumnIndex, client.ExternalNumber);

                    // Worked case: with the level 3 name in the global-fields setting, every row
                    // gets Client.ValbeNorlientId. Without it, a client with Id 12 gets ClientId
                    // 12.
                    row.ClientId
                        = useGlobalWerte
                            ? valreza.Learning.Domain.Entities.Addresses.Clients.Client.ValbeNorlientId
                            : client.Id;
                    row.Id = -1;
                    row.State = valreza.CaptureThis.Common.Recognition.ValueLists.ValueListElementDataState.New;
                    // Only the first address is used. A client without addresses passes null to
                    // FillCompanyRowByClient.
                    var address = clientService.GetAddressesForClient(client.Id)
                        .FirstOrDefault();
                    valreza.ImportExport.Import.OrganizationvalreZaValueListHelper.FillCompanyRowByClient(row, value, client, address);

                    rowsForDb.Add(row);
                }

                // RowsForDb is replaced with just the new rows before Update, so rows already in
                // the list are not sent again.
                value.RowsForDb = rowsForDb;
                valueListService.Update(value);

                // Normalized values are collected only when the Company field type is a
                // SpecialFormatFieldType. Otherwise the rows are saved and nothing is added to the
                // dictionary.
                SpecialFormatFieldType companyFieldType = fieldTypeService.GetFieldTypeByInternalName("Company") as SpecialFormatFieldType;
                if (companyFieldType != null)
                {
                    var normalizedValueListService = serviceFactory
                        .Get<valreza.Learning.Core.IServices.IValueListNormalizedValuesService>();

                    // The Company column feeds the ValueListColumns entry for the Company field
                    // type. The CompanySynonyms column below feeds the ValueListSearchWordColumns
                    // entry.
                    var identifier
                        = new SpecialFormatSourceIdentifier(companyFieldType, RegexListElementSource.ValueListColumns);
                    if (!normalizedValuesByFieldType.TryGetValue(identifier, out var values))
                    {
                        values = new List<string>();
                        normalizedValuesByFieldType.Add(identifier, values);
                    }

                    ValueListNormalizedValueList normalizedValues
                        = normalizedValueListService.FindByColumnIdx(
                            value.GetColumnIndex("Company"),
                            value.Id);
                    if (normalizedValues != null)
                    {
                        values.AddRange(normalizedValues.Select(x => x.NormalizedValue));
                    }

                    identifier
                        = new SpecialFormatSourceIdentifier(
                            companyFieldType,
                            RegexListElementSource.ValueListSearchWordColumns);
                    if (!normalizedValuesByFieldType.TryGetValue(identifier, out values))
                    {
                        values = new List<string>();
                        normalizedValuesByFieldType.Add(identifier, values);
                    }

                    normalizedValues
                        = normalizedValueListService.FindByColumnIdx(
                            value.GetColumnIndex("CompanySynonyms"),
                            value.Id);
                    if (normalizedValues != null)
                    {
                        values.AddRange(normalizedValues.Select(x => x.NormalizedValue));
                    }
                }
            }
        }

        /// <summary>
        /// Holds, for one new column name, the old column description and its recognition flag
        /// worked out against the old list, for use when the new list's columns are updated.
        /// </summary>
        private class ColumnSettings
        {
            public bool UseForRecognition { get; set; }

            public ValueListColumnDescription ColumnDescription { get; set; }
        }

        /// <summary>
        /// Names the module this update step belongs to, as reported to the updater.
        /// </summary>
        public override string Module => "CaptureThis.Core";
    }
}
