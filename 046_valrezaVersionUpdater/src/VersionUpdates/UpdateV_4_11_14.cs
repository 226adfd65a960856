/*
 * Migrates the stored configuration to receiver organisation levels as one version update step.
 * ExecuteUpdate first runs an embedded SQL script and then calls each step in a fixed order. It
 * creates the receiver level fields, whose value lists are built from the matching company level
 * fields, and adds ReceiverType and DocumentInputType fields to the Rechnung and Gutschrift
 * doctypes. It then moves a series of default-profile custom settings from old keys to new ones.
 * Field creation goes through StandardBookingSettings with InitReceiverValueList as its callback,
 * and that callback hands the recognition flag from each company field to its receiver field.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Marks the class as a version update, with a German description saying it creates receiver
    /// organisation level fields for documents.
    /// </summary>
    [Attributes.Version(4, 11, 14, 0, 1)]
    [Attributes.VersionDescription("Empfänger Organisationsebenen Felder für Dokumente erstellen.")]
    public class UpdateV_4_11_14 : VersionUpdaterBase
    {
        /// <summary>
        /// Shared logger for the class. Only InitReceiverValueList writes to it: a warning when a
        /// company field has no value list, and an error for any exception it catches while
        /// building a receiver list.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_14));

        /// <summary>
        /// Names the module this update belongs to; the value is a constant, so every run reports
        /// the same module.
        /// </summary>
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        /// <summary>
        /// Runs every step in sequence on the same service factory. No step is wrapped in a try
        /// block here, so an exception from any step leaves the method before the later steps run.
        /// </summary>
        public override Interfaces.IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The SQL script runs before any service-based step, so the services below read data
            // the script has already changed.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_14);
            // Creates the receiver level fields and the ReceiverType and DocumentInputType fields,
            // and attaches them to the account doctypes.
            CreateReceiverOrganisationvalreZaFieldAndDocumentInputTypes(serviceFactory);
            // From here on, the steps rewrite custom settings of the default profile, mostly by
            // moving values from old keys to new ones.
            RenameCompanyOrganisationvalreZaRecognitionSettings(serviceFactory);
            RenameExportAdressPrefixSettings(serviceFactory);
            RenameAccountingSettings(serviceFactory);
            RenameUseSenderFreeForm(serviceFactory);
            SetMasterDataReceiverCustomSetting(serviceFactory);
            FixTypoInCreditorPrefixSettingKey(serviceFactory);
            FixSenderClientSettingKey(serviceFactory);

            // Success is set to true unconditionally; a failing step surfaces as an exception, not
            // as a false result.
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Re-saves the value lists of receiver levels 2 to 7. It loads each list's rows, marks all
        /// of them Modified and passes the whole list to IValueListService.Update.
        /// </summary>
        private void UpdateReceiverOrganizationvalreZaNormalizations(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueListServiceTemp = serviceFactory.Get<IValueListServiceTemp>();

            // Level names 2 through 7; no level 1 entry is listed.
            var receiverLevelFieldNames = new List<string>
            {
                "ReceiverOrganizationvalreZa2",
                "ReceiverOrganizationvalreZa3",
                "ReceiverOrganizationvalreZa4",
                "ReceiverOrganizationvalreZa5",
                "ReceiverOrganizationvalreZa6",
                "ReceiverOrganizationvalreZa7",
            };

            foreach (var fieldName in receiverLevelFieldNames)
            {
                var levelField = fieldService.GetFieldByInternalName(fieldName);
                // If no field with that name exists, the null-conditional yields null and the
                // level is skipped. Only the first value list of a field is used.
                var valueList = levelField?.ValueLists[0];

                if (valueList != null)
                {
                    WriteInfoToUI.Invoke($"Aktualisiere Normalisierungen für Werteliste '{levelField.DisplayName}' ...");

                    // Rows are loaded through the separate IValueListServiceTemp and stored in
                    // RowsForDb, which is the collection the loop below marks.
                    valueList.RowsForDb = valueListServiceTemp.LoadRows(valueList);

                    foreach (ValueListRow row in valueList.RowsForDb)
                    {
                        // Marking each row Modified hands every loaded row to Update as changed,
                        // not only rows that differ from the stored data.
                        row.State = ValueListElementDataState.Modified;
                    }

                    valueListService.Update(valueList);
                }
            }
        }

        /// <summary>
        /// Moves the sender-for-client flag from the old key spelling to the new one. It does this
        /// once for the global key and once per client, using the key with the client's external
        /// number appended.
        /// </summary>
        private void FixSenderClientSettingKey(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();

            RenameCustomSetting(profileService, "MASTERDATA_CREATE_SENDER4CLIENT", "MASTERDATA_CREATE_SENDER_FOR_CLIENT");

            var clientService = serviceFactory.Get<Learning.Core.IServices.Addresses.Clients.IClientService>();

            var allClients = clientService.GetClients();

            foreach (var client in allClients)
            {
                // For example, a client with ExternalNumber 100 has its value moved from
                // "MASTERDATA_CREATE_SENDER4CLIENT_100" to
                // "MASTERDATA_CREATE_SENDER_FOR_CLIENT_100".
                string key = "MASTERDATA_CREATE_SENDER4CLIENT_" + client.ExternalNumber;
                string keyNew = "MASTERDATA_CREATE_SENDER_FOR_CLIENT_" + client.ExternalNumber;
                RenameCustomSetting(profileService, key, keyNew);
            }
        }

        /// <summary>
        /// Moves the value stored under the key "CEDITOR_PREFIX" to the key named by
        /// ProfileCustomSettingConstants.CREDITOR_PREFIX.
        /// </summary>
        private void FixTypoInCreditorPrefixSettingKey(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();
            RenameCustomSetting(profileService, "CEDITOR_PREFIX", ProfileCustomSettingConstants.CREDITOR_PREFIX);
        }

        /// <summary>
        /// Derives the receiver address type for master data from an existing recognition flag and
        /// writes it to the default profile.
        /// </summary>
        private void SetMasterDataReceiverCustomSetting(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            // The flag defaults to false when the profile does not contain it, which leads to the
            // Client address type.
            bool useClientInsteadForReceiver4Values = profile.GetCustomSettingValue(
                    ProfileCustomSettingConstants.Recognition_UseReceiverInsteadOfClientOnIncomingDocuments4Values,
                    defaultValue: false);

            // true maps to Debitor and false maps to Client. A profile with the flag set to true
            // therefore gets Debitor as MasterData_Receiver_OrganizationvalreZaAddressTypes.
            var addressTypeValue = useClientInsteadForReceiver4Values
                                ? OrganizationvalreZaAddressType.Debitor
                                : OrganizationvalreZaAddressType.Client;

            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.MasterData_Receiver_OrganizationvalreZaAddressTypes,
                   addressTypeValue);

            // Nothing is stored until Update is called; SetCustomSettingValue only changes the
            // in-memory profile.
            profileService.Update(profile);
        }

        /// <summary>
        /// Drops two switch-region settings outright, then moves the company level recognition
        /// settings, plus the per-level ignore lists for levels 2 to 7, to the receiver recognition
        /// keys.
        /// </summary>
        private void RenameCompanyOrganisationvalreZaRecognitionSettings(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();

            var profile = profileService.GetDefaultProfile();
            // These two keys are removed without a replacement key; their values are discarded.
            profile.CustomSettings.Remove("CompanyOrganisationvalreZaRecognition_SwitchRegion");
            profile.CustomSettings.Remove("Recognition_ReceiverRecognition_SwitchRegion");
            // The removals are saved before the renames start, and each rename receives the
            // profile service, not this profile instance.
            profileService.Update(profile);

            // The two keys here are moved without a value transform, unlike the level lists below.
            RenameCustomSetting(profileService, "UseCompanyOrganizationLevelRecognition", ProfileCustomSettingConstants.Use411ReceiverRecognition);
            RenameCustomSetting(profileService, "CompanyOrganisationvalreZaRecognition_SplitFieldTypes", ProfileCustomSettingConstants.Recognition_ReceiverRecognition_SplitFieldTypes);

            // The level lists get the "M" prefix while being moved to the new key. See
            // AdjustOrganisationvalreZaSettingValue.
            RenameCustomSetting(
                    profileService,
                    "CompanyOrganisationvalreZaRecognition_Level2Units_ToIgnore",
                    ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level2Units_ToIgnore,
                    AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level3Units_ToIgnore",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnore,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level4Units_ToIgnore",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level4Units_ToIgnore,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level5Units_ToIgnore",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level5Units_ToIgnore,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level6Units_ToIgnore",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level6Units_ToIgnore,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level7Units_ToIgnore",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level7Units_ToIgnore,
                AdjustOrganisationvalreZaSettingValue);

            // The IfNotUnique lists for levels 2 to 7 go through the same "M" prefixing as the
            // ToIgnore lists above.
            RenameCustomSetting(
                    profileService,
                    "CompanyOrganisationvalreZaRecognition_Level2Units_ToIgnoreIfNotUnique",
                    ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level2Units_ToIgnoreIfNotUnique,
                    AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level3Units_ToIgnoreIfNotUnique",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnoreIfNotUnique,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level4Units_ToIgnoreIfNotUnique",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level4Units_ToIgnoreIfNotUnique,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level5Units_ToIgnoreIfNotUnique",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level5Units_ToIgnoreIfNotUnique,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level6Units_ToIgnoreIfNotUnique",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level6Units_ToIgnoreIfNotUnique,
                AdjustOrganisationvalreZaSettingValue);

            RenameCustomSetting(
                profileService,
                "CompanyOrganisationvalreZaRecognition_Level7Units_ToIgnoreIfNotUnique",
                ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level7Units_ToIgnoreIfNotUnique,
                AdjustOrganisationvalreZaSettingValue);
        }

        /// <summary>
        /// Moves the flag for stripping the address type marker from sender numbers on export to
        /// its new key.
        /// </summary>
        private void RenameExportAdressPrefixSettings(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();

            RenameCustomSetting(profileService, "RemoveSenderTypeMarkerFromSenderNumberForExport", ProfileCustomSettingConstants.Export_Sender_RemoveAdressTypePrefix);
        }

        /// <summary>
        /// Moves the value of "SH_GEGENKONTO" to the ACCOUNTING_USE_COUNTERACCOUNT key.
        /// </summary>
        private void RenameAccountingSettings(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();

            RenameCustomSetting(profileService, "SH_GEGENKONTO", ProfileCustomSettingConstants.ACCOUNTING_USE_COUNTERACCOUNT);
        }

        /// <summary>
        /// Moves the sender free-form recognition flag to the fuzzy search key.
        /// </summary>
        private void RenameUseSenderFreeForm(IServiceFactory serviceFactory)
        {
            var profileService = serviceFactory.Get<IProfileService>();

            RenameCustomSetting(profileService, "Recognition_UseSenderFreeform", ProfileCustomSettingConstants.Recognition_UseSenderFuzzySearch);
        }

        /// <summary>
        /// Rewrites a list of organisation unit values so that each entry gets a leading "M" and
        /// entries are joined with ";". For example, "10,20;30" becomes "M10;M20;M30".
        /// </summary>
        private string AdjustOrganisationvalreZaSettingValue(string originalValue)
        {
            // Null, empty or whitespace-only values are returned unchanged, so an empty setting
            // stays empty instead of becoming "M".
            if (String.IsNullOrWhiteSpace(originalValue))
                return originalValue;

            var builder = new System.Text.StringBuilder();
            // Both ',' and ';' act as separators, so mixed input is accepted. Entries are not
            // trimmed and empty entries are kept: "10, 20" gives "M10;M 20", and "10,,20" gives
            // "M10;M;M20".
            var organizationvalreZas = originalValue.Split(new[] { ',', ';' });

            foreach (var organizationvalreZa in organizationvalreZas)
            {
                // The separator is written before every entry except the first, so the result has
                // no leading or trailing ";".
                if (builder.Length > 0)
                    builder.Append(";");

                builder.Append("M").Append(organizationvalreZa);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Creates the receiver level fields and attaches them to the Rechnung and Gutschrift
        /// doctypes wherever the matching company level field is active. It then creates
        /// ReceiverType and DocumentInputType, fills the DocumentInputType value list and attaches
        /// both fields to those doctypes unconditionally.
        /// </summary>
        private void CreateReceiverOrganisationvalreZaFieldAndDocumentInputTypes(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var completionFieldBehaviorService = serviceFactory.Get<ICompletionFieldBehaviorService>();
            var doctypeService = serviceFactory.Get<IDoctypeService>();

            // The doctype cache is initialised before GetDoctypes is read below.
            doctypeService.InitCache(true);

            // Every new field here uses the field type with internal name "Text".
            var defaultFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // Exact, case-sensitive matches on the internal names select the two account doctypes;
            // any other doctype is not touched by this method.
            var accountDocTypes = doctypeService.GetDoctypes()
                .Where(d => d.InternalName.Equals("Rechnung")
                         || d.InternalName.Equals("Gutschrift"))
                .ToArray();
            // Holds each field returned for the receiver level names, whether it was newly created
            // or already existed.
            var createdDestinationFields = new List<Field>();

            foreach (var sourceFieldName in InternalNameFieldMapper.GetReceiverOrganizationvalreZaFieldNames())
            {
                // InitReceiverValueList runs as the value list callback for each field; it names
                // the field and builds its columns from the company field.
                var destinationField = CreateFieldAndValueListIfNotExits(serviceFactory, fieldService, defaultFieldType, sourceFieldName);

                createdDestinationFields.Add(destinationField);
            }

            // Each receiver field is checked against each account doctype, so for N fields and 2
            // doctypes there are 2N checks.
            foreach (var field in createdDestinationFields)
            {
                foreach (var doctype in accountDocTypes)
                {
                    // Replace changes every occurrence of "Receiver". For example
                    // "ReceiverOrganizationvalreZa3" becomes "CompanyOrganizationvalreZa3".
                    string companyOrgaLevelFieldName = field.InternalName.Replace("Receiver", "Company");

                    var companyOrgaLevelField = fieldService.GetFieldByInternalName(companyOrgaLevelFieldName);

                    // The receiver level is added only to doctypes where the company level with
                    // the same number is an active field. If CompanyOrganizationvalreZa3 is active
                    // on Rechnung, ReceiverOrganizationvalreZa3 is added there too.
                    if (doctype.ActiveFields.Any(f => f.InternalName.Equals(companyOrgaLevelFieldName)))
                    {
                        doctypeService.AddFieldToDoctype(field.Id, doctype.Id);
                    }

                    // The display setting is written for every field and doctype pair, including
                    // pairs where the field was not added to the doctype above.
                    CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, field.Id, doctype.Id, field.DisplayName, defaultValue: CompletionFieldBehavior.AllAvailable);
                }
            }

            // ReceiverType is a value-list field whose default values come from the remote
            // service, not from rows added here.
            var receiverTypeField = CreateFieldHelper.GetOrCreateFieldByInternalName(defaultFieldType, fieldService, "ReceiverType", TranslationKeys.Empfaengertyp, isValueList: true, loadDefaultValuesFromRemoteService: true);

            // The three texts are set in German, English and French order, and are saved by the
            // Update call below.
            receiverTypeField.DisplayNameTranslationContainer.SetTexts("Empfängertyp", "Receiver type", "Type de récepteur");

            fieldService.Update(receiverTypeField);

            // DocumentInputType is created like ReceiverType, but also gets a Text default value
            // and a value list built locally below.
            var documentInputTypeField = CreateFieldHelper.GetOrCreateFieldByInternalName(defaultFieldType, fieldService, "DocumentInputType", TranslationKeys.Dokumentenrichtung, isValueList: true, loadDefaultValuesFromRemoteService: true, defaultValue: FieldValueType.Value.Text);

            documentInputTypeField.DisplayNameTranslationContainer.SetTexts("Dokumentenrichtung", "Document direction", "Direction du document");

            fieldService.Update(documentInputTypeField);

            // value list

            var valueListService = serviceFactory.Get<IValueListService>();

            // Passed by ref because the helper may replace the field instance; all later code uses
            // the variable after this call.
            var vl = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref documentInputTypeField, valueListService, ValueListType.Value.Defaultlist);

            // columns
            ValueListHelper.AddOrUpdateValueListColumn(vl, "Key", "Schlüssel", false, true, false, ValueListColumnType.Char);
            // The Key column is the only Char column and Description the only Text column, which
            // is what the index lookups by column type below rely on.
            ValueListHelper.AddOrUpdateValueListColumn(vl, "Description", "Bezeichnung", true, true, true, ValueListColumnType.Text);

            // The list is attached to the field, saved, and then the field is saved, so the field
            // update sees a stored list.
            documentInputTypeField.ValueLists.Add(vl);
            valueListService.InsertOrUpdate(vl);
            fieldService.Update(documentInputTypeField);

            // add values
            vl = (ValueList)valueListService.GetValueList(vl.Id);

            // vl was reloaded by Id just before, and the column indices are looked up by type on
            // that reloaded list, not on the instance built above.
            int keyColIndex = vl.GetColumnIndex(ValueListColumnType.Char);
            int descColIndex = vl.GetColumnIndex(ValueListColumnType.Text);

            // Each row uses the enum member name as its key and a German description, and belongs
            // to no particular client. AddRowIfNotExists compares on the key column.
            ValueListHelper.AddRowIfNotExists(vl, keyColIndex, ValueListHelper.CreateValueListRow(keyColIndex, DocumentInputType.Incoming.ToString(), descColIndex, "Eingangsdokument", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(vl, keyColIndex, ValueListHelper.CreateValueListRow(keyColIndex, DocumentInputType.Outgoing.ToString(), descColIndex, "Ausgangsdokument", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(vl, keyColIndex, ValueListHelper.CreateValueListRow(keyColIndex, DocumentInputType.Unknown.ToString(), descColIndex, "Unbekannt", Client.NonClientId));

            // Saves the rows added to the reloaded list.
            valueListService.InsertOrUpdate(vl);

            // Unlike the level fields, both fields are added to each account doctype without
            // checking which fields are active there.
            foreach (var doctype in accountDocTypes)
            {
                doctypeService.AddFieldToDoctype(receiverTypeField.Id, doctype.Id);
                CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, receiverTypeField.Id, doctype.Id, receiverTypeField.DisplayName, defaultValue: CompletionFieldBehavior.AllAvailable);

                doctypeService.AddFieldToDoctype(documentInputTypeField.Id, doctype.Id);
                CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, documentInputTypeField.Id, doctype.Id, documentInputTypeField.DisplayName, defaultValue: CompletionFieldBehavior.AllAvailable);
            }
        }

        /// <summary>
        /// Entry point taking only a level field name. It resolves the service factory from the
        /// kernel, looks up the "Text" field type and delegates to the overload below, discarding
        /// the returned field.
        /// </summary>
        public void CreateFieldAndValueListIfNotExits(string receiverOrganizationvalreZa)
        {
            IServiceFactory serviceFactory = Kernel.Instance.Get<IServiceFactory>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var fieldService = serviceFactory.Get<IFieldService>();

            CreateFieldAndValueListIfNotExits(serviceFactory, fieldService, textType, receiverOrganizationvalreZa);
        }

        /// <summary>
        /// Creates or reuses the field with the given internal name and its value list through
        /// StandardBookingSettings. The level name is passed twice and InitReceiverValueList
        /// supplies the value list.
        /// </summary>
        public Field CreateFieldAndValueListIfNotExits(IServiceFactory serviceFactory,
                                                       IFieldService fieldService,
                                                       FieldType textType,
                                                       string receiverOrganizationvalreZa)
        {
            var field = StandardBookingSettings.CreateFieldAndValueListIfNotExits(WriteInfoToUI,
                                                                                  serviceFactory,
                                                                                  fieldService,
                                                                                  textType,
                                                                                  receiverOrganizationvalreZa,
                                                                                  receiverOrganizationvalreZa,
                                                                                  FieldValueType.Value.Text,
                                                                                  InitReceiverValueList);

            return field;
        }

        /// <summary>
        /// Builds the value list of a receiver level field from the company level field with the
        /// same number and sets the receiver field's German and English display names. It then
        /// moves the recognition flag from the company field to the receiver field and returns the
        /// list.
        /// </summary>
        private IValueList InitReceiverValueList(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // The field must already be stored, which is shown by a positive Id; otherwise the
            // whole operation is cancelled.
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            // An existing list ends the method immediately, so names, columns and recognition
            // flags are left as they are.
            if (fieldForValueList.ValueLists.Any())
                // wenn Wertelist schon existiert, zurückliefern
                return fieldForValueList.ValueLists.First();

            var translationService = Kernel.Instance.Get<ITranslationService>();
            var profileService = serviceFactory.Get<IProfileService>();

            var profile = profileService.GetDefaultProfile();

            // ReSharper disable once RedundantAssignment
            Field companyField = null;

            // Only levels 2 to 7 are handled. For any other internal name, companyField stays null
            // and the check after the switch throws.
            switch (fieldForValueList.InternalName)
            {
                // Level 2 always gets fixed names: the German text is the translation key and the
                // English text is its en-GB translation.
                case "ReceiverOrganizationvalreZa2":
                    companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa2");
                    fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, TranslationKeys.ReceiverOrganizationvalreZa2);
                    fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, translationService.Translate(TranslationKeys.ReceiverOrganizationvalreZa2, CultureInfo.CreateSpecificCulture("en-GB").LCID, TranslationKeys.ReceiverOrganizationvalreZa2));
                    break;
                case "ReceiverOrganizationvalreZa3":
                    companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");

                    // For level 3 the wording depends on the profile's CAN_USE_QUANETRO flag: when
                    // it is true, the receiver field takes the company field's German and English
                    // names unchanged.
                    if (profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO))
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("de-DE").LCID));
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("en-GB").LCID));
                    }
                    else
                    {
                        // Without the flag, the receiver field is named after the Empfänger key,
                        // and the company field's own names are replaced with "Firma" and
                        // "Company".
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, TranslationKeys.Empfänger);
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, translationService.Translate(TranslationKeys.Empfänger, CultureInfo.CreateSpecificCulture("en-GB").LCID, TranslationKeys.Empfänger));
                        // This changes the company field only in memory; it is saved by the
                        // fieldService.Update(companyField) call later in the method.
                        companyField.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, "Firma");
                        companyField.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, "Company");
                    }

                    break;
                case "ReceiverOrganizationvalreZa4":
                    companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa4");

                    // LCID 1031 is de-DE. If the company field's German name starts with "Firm",
                    // the receiver field gets the level's translation key names; otherwise it
                    // copies the company field's German and English names.
                    if (companyField.DisplayNameTranslationContainer.GetText(1031).StartsWith("Firm"))
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, TranslationKeys.ReceiverOrganizationvalreZa4);
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, translationService.Translate(TranslationKeys.ReceiverOrganizationvalreZa4, CultureInfo.CreateSpecificCulture("en-GB").LCID, TranslationKeys.ReceiverOrganizationvalreZa4));
                    }
                    else
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("de-DE").LCID));
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("en-GB").LCID));
                    }

                    break;
                // Same rule as level 4, applied to level 5.
                case "ReceiverOrganizationvalreZa5":
                    companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa5");

                    if (companyField.DisplayNameTranslationContainer.GetText(1031).StartsWith("Firm"))
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, TranslationKeys.ReceiverOrganizationvalreZa5);
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, translationService.Translate(TranslationKeys.ReceiverOrganizationvalreZa5, CultureInfo.CreateSpecificCulture("en-GB").LCID, TranslationKeys.ReceiverOrganizationvalreZa5));
                    }
                    else
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("de-DE").LCID));
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("en-GB").LCID));
                    }

                    break;
                // Same rule as level 4, applied to level 6.
                case "ReceiverOrganizationvalreZa6":
                    companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa6");

                    if (companyField.DisplayNameTranslationContainer.GetText(1031).StartsWith("Firm"))
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, TranslationKeys.ReceiverOrganizationvalreZa6);
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, translationService.Translate(TranslationKeys.ReceiverOrganizationvalreZa6, CultureInfo.CreateSpecificCulture("en-GB").LCID, TranslationKeys.ReceiverOrganizationvalreZa6));
                    }
                    else
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("de-DE").LCID));
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("en-GB").LCID));
                    }

                    break;
                // Same rule as level 4, applied to level 7.
                case "ReceiverOrganizationvalreZa7":
                    companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa7");

                    if (companyField.DisplayNameTranslationContainer.GetText(1031).StartsWith("Firm"))
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, TranslationKeys.ReceiverOrganizationvalreZa7);
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, translationService.Translate(TranslationKeys.ReceiverOrganizationvalreZa7, CultureInfo.CreateSpecificCulture("en-GB").LCID, TranslationKeys.ReceiverOrganizationvalreZa7));
                    }
                    else
                    {
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("de-DE").LCID));
                        fieldForValueList.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, companyField.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("en-GB").LCID));
                    }

                    break;
            }

            // Also reached when the level 2 company field is not found, because that case does not
            // read from companyField before this check.
            if (companyField == null)
            {
                throw new OperationCanceledException("Field " + fieldForValueList.InternalName + " is missing");
            }

            var valueListService = serviceFactory.Get<IValueListService>();

            // The receiver list is obtained before the try block, so it is returned even when the
            // steps below fail.
            var receiverValueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.Defaultlist);

            try
            {
                // Only the company field's first value list is used as the column source.
                var companyValueList = companyField.ValueLists.FirstOrDefault();

                // Columns are copied only when the company field is a value-list field and
                // actually has a list; otherwise the receiver list keeps whatever columns it
                // already had, and a warning is logged.
                if (companyField.IsValueList && companyValueList != null)
                {
                    AddOrUpdateValueListColumn(receiverValueList, companyValueList, translationService);
                }
                else
                {
                    _log.Warn(companyField.DisplayName + @" (" + companyField.InternalName + @") is no ValueList");
                }

                // AdditionalData aktualisieren
                if (receiverValueList.Columns.Any())
                    valueListService.InsertOrUpdate(receiverValueList);

                // erstellte ValueList dem Field hinzufügen
                if (fieldForValueList.ValueLists.Count == 0)
                    fieldForValueList.ValueLists.Add(receiverValueList);

                // The receiver field takes over the company field's recognition flag before that
                // flag is cleared below; reversing the two steps would always give the receiver
                // false.
                fieldForValueList.UseForRecognition = companyField?.UseForRecognition ?? false;
                fieldService.Update(fieldForValueList);

                // disable recognition for company fields
                companyField.UseForRecognition = false;
                // Saving the company field also stores the level 3 name changes made in the
                // switch.
                fieldService.Update(companyField);
            }
            catch (Exception exception)
            {
                // Any failure in the block is logged and swallowed. Saves that completed before
                // the failure stay in place and the method still returns the list.
                _log.Error(exception.ToString());
            }

            return receiverValueList;
        }

        /// <summary>
        /// Copies the column definitions of the company value list into the receiver value list.
        /// The level unit columns are renamed to receiver names, the level text columns are
        /// skipped, and an OriginKey column is added at the end.
        /// </summary>
        private static void AddOrUpdateValueListColumn(IValueList receiverValueList, IValueList companyValueList, ITranslationService translationService)
        {
            // A null source list adds no columns at all, not even OriginKey.
            if (companyValueList == null)
                return;

            // get DisplayNames from companyField
            foreach (var colIndex in companyValueList.ValueListDescription.ValueListColumnDescriptions)
            {
                var columnName = colIndex.ColumnName;
                var displayNameDE = colIndex.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("de-DE").LCID);
                var displayNameEN = colIndex.DisplayNameTranslationContainer.GetText(CultureInfo.CreateSpecificCulture("en-GB").LCID);
                var columnType = colIndex.ValueListColumnType;

                // Every Char column is labelled "Schlüssel" and "Key", whatever names it had in
                // the company list.
                if (columnType == ValueListColumnType.Char)
                {
                    displayNameDE = "Schlüssel";
                    displayNameEN = "Key";
                }

                // For example, "CompanyOrganizationalUnit3" of type Char becomes
                // "ReceiverOrganizationalUnit3" and keeps type Char and the key labels. The same
                // column of any other type gets its names from the translation key and becomes
                // Text.
                switch (columnName)
                {
                    case "CompanyOrganizationalUnit2":
                        columnName = "ReceiverOrganizationalUnit2";
                        SetCorrectDisplayNameTranslationKeys(TranslationKeys.ReceiverOrganizationalUnit2, ref displayNameDE, ref displayNameEN, ref columnType, translationService);
                        break;

                    case "CompanyOrganizationalUnit3":
                        columnName = "ReceiverOrganizationalUnit3";
                        SetCorrectDisplayNameTranslationKeys(TranslationKeys.ReceiverOrganizationalUnit3, ref displayNameDE, ref displayNameEN, ref columnType, translationService);
                        break;

                    case "CompanyOrganizationalUnit4":
                        columnName = "ReceiverOrganizationalUnit4";
                        SetCorrectDisplayNameTranslationKeys(TranslationKeys.ReceiverOrganizationalUnit4, ref displayNameDE, ref displayNameEN, ref columnType, translationService);
                        break;

                    case "CompanyOrganizationalUnit5":
                        columnName = "ReceiverOrganizationalUnit5";
                        SetCorrectDisplayNameTranslationKeys(TranslationKeys.ReceiverOrganizationalUnit5, ref displayNameDE, ref displayNameEN, ref columnType, translationService);
                        break;

                    case "CompanyOrganizationalUnit6":
                        columnName = "ReceiverOrganizationalUnit6";
                        SetCorrectDisplayNameTranslationKeys(TranslationKeys.ReceiverOrganizationalUnit6, ref displayNameDE, ref displayNameEN, ref columnType, translationService);
                        break;

                    case "CompanyOrganizationalUnit7":
                        columnName = "ReceiverOrganizationalUnit7";
                        SetCorrectDisplayNameTranslationKeys(TranslationKeys.ReceiverOrganizationalUnit7, ref displayNameDE, ref displayNameEN, ref columnType, translationService);
                        break;

                    // skip this columns from compamny table
                    // not necessary at all or will move to CompanyOrganizationalUnitExt
                    case "CompanyOrganizationalUnit2Text":
                    case "CompanyOrganizationalUnit3Text":
                    case "CompanyOrganizationalUnit4Text":
                    case "CompanyOrganizationalUnit5Text":
                    case "CompanyOrganizationalUnit6Text":
                    case "CompanyOrganizationalUnit7Text":
                        // continue applies to the enclosing foreach, so these columns are not
                        // created in the receiver list.
                        continue;
                }

                // Columns not named in the switch keep their company name and type. Flags and the
                // first field type id are taken from the company column.
                var column = ValueListHelper.AddOrUpdateValueListColumn(receiverValueList,
                                                                        columnName,
                                                                        displayNameDE,
                                                                        colIndex.ShowValueInText,
                                                                        colIndex.ShowInAdminConfig,
                                                                        colIndex.DisplayForSearch,
                                                                        columnType,
                                                                        colIndex.FieldTypeIds.FirstOrDefault(),
                                                                        colIndex.IncludeNullValueInSearch,
                                                                        colIndex.UseForColumnValueForRecognition);

                // Both labels are set explicitly after the helper call, so the English label comes
                // from the source column, the translation or the Char override.
                column.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("de-DE").LCID, displayNameDE);
                column.DisplayNameTranslationContainer.SetText(CultureInfo.CreateSpecificCulture("en-GB").LCID, displayNameEN);
            }

            // update Originkey column
            ValueListHelper.AddOrUpdateValueListColumn(receiverValueList,
                                                       "OriginKey",
                                                       "Original Schlüssel",
                                                       false,
                                                       true,
                                                       false,
                                                       ValueListColumnType.Text,
                                                       0);
        }

        /// <summary>
        /// Overrides names and type for level unit columns except Char columns, which keep the key
        /// labels and their type.
        /// </summary>
        private static void SetCorrectDisplayNameTranslationKeys(string translationKey,
                                                                 ref string displayNameDE,
                                                                 ref string displayNameEN,
                                                                 ref ValueListColumnType columnType,
                                                                 ITranslationService translationService)
        {
            if (columnType == ValueListColumnType.Char)
                return;

            SetCorrectDisplayNameTranslationKeys(translationKey, ref displayNameDE, ref displayNameEN, translationService);
            // Non-Char level columns always end up with type Text.
            columnType = ValueListColumnType.Text;
        }

        /// <summary>
        /// Sets the German label to the translation key itself and the English label to the key's
        /// en-GB translation, passing the key as the third argument too.
        /// </summary>
        private static void SetCorrectDisplayNameTranslationKeys(string translationKey,
                                                                 ref string displayNameDE,
                                                                 ref string displayNameEN,
                                                                 ITranslationService translationService)
        {
            displayNameDE = translationKey;
            displayNameEN = translationService.Translate(translationKey, CultureInfo.CreateSpecificCulture("en-GB").LCID, translationKey);
        }
    }
}
