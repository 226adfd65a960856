/*
 * Adds a personal account field to the capture data model as one version update step and brings
 * related settings in line with it. ExecuteUpdate first fetches every service into private fields.
 * It then runs the helpers in a fixed order: create the PersonalAccount field and its value list,
 * change completion display behaviour and receiver display texts, adjust null-value search on
 * organization unit value list columns, and add PersonalAccount to lookup tables. After that it
 * hands an info text to the inherited MoveReadyDocumentsInCompletionToRecognition step, adds a
 * lookup rule for outgoing documents, and finally runs embedded SQL scripts. The helpers share
 * only those service fields, and an exception from any step ends ExecuteUpdate without a result.
 */
using System;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.VersionUpdater.VersionUpdates._4._11._16
{
    /// <summary>
    /// Every private helper below reads the service fields that ExecuteUpdate fills, so none of
    /// them may be called before ExecuteUpdate.
    /// </summary>
    [Version(4, 11, 16, 0, 0, false, false)]
    [VersionDescription("Personenkonto (Personal account) erkennen und erfassen")]
    public class UpdateV_4_11_16 : VersionUpdaterBase
    {
        /// <summary>
        /// The module name under which this update is reported, returned as a constant.
        /// </summary>
        public override string Module { get { return "CaptureThis.Core"; } }

        /// <summary>
        /// These service references are assigned at the start of ExecuteUpdate and are null until
        /// then; the helpers use them without null checks.
        /// </summary>
        private ICompletionFieldBehaviorService _completionFieldBehaviorService;
        private IFieldService _fieldService;
        private ITranslationService _translationService;
        private IFieldTypeService _fieldTypeService;
        private IDoctypeService _doctypeService;
        private IValueListService _valueListService;
        private ILookupTableService _lookupTableService;
        private ILookupRuleService _lookupRuleService;
        private IProfileService _profileService;

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            _completionFieldBehaviorService = serviceFactory.Get<ICompletionFieldBehaviorService>();
            _fieldService = serviceFactory.Get<IFieldService>();
            // Unlike the other services, the translation service is resolved from the global
            // Ninject kernel and not from the passed service factory.
            _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            _fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            _doctypeService = serviceFactory.Get<IDoctypeService>();
            _valueListService = serviceFactory.Get<IValueListService>();
            _lookupTableService = serviceFactory.Get<ILookupTableService>();
            _lookupRuleService = serviceFactory.Get<ILookupRuleService>();
            _profileService = serviceFactory.Get<IProfileService>();

            // This must run before AddPersonalAccountToLookupTables, which looks up the
            // PersonalAccount field by internal name and converts it into a lookup column.
            CreateFieldAndValueListPersonalAccount(serviceFactory);

            UpdateFieldsCompletionBehaviour();

            UpdateReceiverFieldTextsForCompletion();

            // This runs after the personal account value list has been created, so if
            // GetValueLists returns that list, its CompanyOrganizationalUnit2 to 7 columns are
            // adjusted here too.
            UpdateValueListConfigToSetIncludeNullValuesInSearch();

            AddPersonalAccountToLookupTables();

            MoveReadyDocumentsInCompletionToRecognition();

            AddLookupRuleToSetFormalCheckOkForOutgoingDocuments();

            // The SQL scripts run last, after every service-level change above has been written.
            RunScripts();

            // Success is reported unconditionally; a failing step surfaces as an exception instead
            // of a false result.
            return new StandardVersionUpdateResult()
            {
                Success = true,
            };
        }

        private void AddLookupRuleToSetFormalCheckOkForOutgoingDocuments()
        {
            var lookupTables = _lookupTableService.GetLookupTables();
            // The internal name must match exactly and case-sensitively, and only the first
            // matching table is used.
            var ermLookupTable = lookupTables.FirstOrDefault(lookupTable => lookupTable.InternalName == "ERP");
            if (ermLookupTable == null)
            {
                // Without that table, neither the column nor the rule is created, and the update
                // continues with the next step.
                return;
            }
            // This ensures DocumentInputType is among the table's fields before the rule that
            // checks it is built.
            AddDocumentInputTypeToFormalCheckLookupTable(ermLookupTable);

            // The rule is assembled in memory with one condition and one output group, gets its
            // names, and only then is inserted.
            var newRule = LookupRule.CreateLookupRule(ermLookupTable);
            AddDocumentInputTypeOutgoingConditionToRule(newRule);
            AddFormalCheckOkOutputToRule(newRule);
            SetLookupRuleFullNames(newRule);
            _lookupRuleService.InsertRule(newRule);
        }

        private void SetLookupRuleFullNames(LookupRule lookupRule)
        {
            // The default profile's Id decides which profile the rule's search and display names
            // are computed for.
            var defaultProfile = _profileService.GetDefaultProfile();

            _lookupRuleService.UpdateRuleSearchAndDisplayNames(lookupRule, defaultProfile.Id);
        }

        /// <summary>
        /// Builds the output side of the outgoing-document rule.
        /// </summary>
        private void AddFormalCheckOkOutputToRule(LookupRule lookupRule)
        {
            // There is no null check here, so a FormalCheckStatus field has to exist.
            var fieldFormalCheckStatus = _fieldService.GetFieldByInternalName("FormalCheckStatus");

            // When the rule matches, the FormalCheckStatus field receives the literal value
            // FORMALCHECK_OK.
            var outputMapping = new OutputMapping
            {
                IsActive = true, 
                FieldId = fieldFormalCheckStatus.Id,
                OutputValue = "FORMALCHECK_OK"
            };

            // A new group holding just this one mapping is appended to the rule's output groups.
            var outputMappingGroup = new OutputMappingGroup();
            outputMappingGroup.OutputMappings.Add(outputMapping);

            lookupRule.OutputMappingGroups.Add(outputMappingGroup);
        }

        /// <summary>
        /// Builds the condition side of the rule: DocumentInputType equal to the enum member name
        /// Outgoing.
        /// </summary>
        private void AddDocumentInputTypeOutgoingConditionToRule(LookupRule lookupRule)
        {
            var fieldDocumentInputType = _fieldService.GetFieldByInternalName("DocumentInputType");
            // The condition compares against the enum member's name as text, not its numeric
            // value.
            var ruleCondition = new RuleCondition
            {
                IsActive = true,
                FieldId = fieldDocumentInputType.Id,
                CheckType = CheckType.Equal,
                CheckValue = DocumentInputType.Outgoing.ToString()
            };

            lookupRule.RuleConditions.Add(ruleCondition);
        }

        private void AddDocumentInputTypeToFormalCheckLookupTable(LookupTable formalCheckLookupTable)
        {
            // All returns true for an empty field list, so a table with no fields also gets the
            // DocumentInputType column.
            var allTableFieldsAreNotDocumentInputType = formalCheckLookupTable.Fields
                .All(fieldForLookup =>
                    fieldForLookup.InternalNameOfField !=
                    "DocumentInputType");

            if (allTableFieldsAreNotDocumentInputType)
            {
                var documentInputTypeField =
                    _fieldService.GetFieldByInternalName("DocumentInputType");
                // The field is converted with an empty string as second argument, as is done for
                // PersonalAccount in AddPersonalAccountToLookupTableFields.
                var fieldForLookup = FieldForLookup.Convert(documentInputTypeField, "");
                formalCheckLookupTable.Fields.Add(fieldForLookup);
                // The table is saved only when a column was added; if DocumentInputType is already
                // present, nothing is written.
                _lookupTableService.UpdateLookupTable(formalCheckLookupTable);
            }
        }

        private void UpdateReceiverFieldTextsForCompletion()
        {
            // Eleven receiver fields each get their completion display name set from a translation
            // key; a field that does not exist is skipped inside UpdateCompletionDisplayText.
            UpdateCompletionDisplayText("ReceiverDescription", TranslationKeys.Beschriftung);
            UpdateCompletionDisplayText("ReceiverDepartment", TranslationKeys.Abteilung);
            UpdateCompletionDisplayText("ReceiverCompany", TranslationKeys.Firma);
            UpdateCompletionDisplayText("ReceiverStreet", TranslationKeys.Straße);
            UpdateCompletionDisplayText("ReceiverSalutation", TranslationKeys.Anrede);
            UpdateCompletionDisplayText("ReceiverZip", TranslationKeys.Plz);
            UpdateCompletionDisplayText("ReceiverTitle", TranslationKeys.Titel);
            UpdateCompletionDisplayText("ReceiverCity", TranslationKeys.Ort);
            UpdateCompletionDisplayText("ReceiverFirstName", TranslationKeys.Vorname);
            UpdateCompletionDisplayText("ReceiverSurname", TranslationKeys.Nachname);
            UpdateCompletionDisplayText("ReceiverCountry", TranslationKeys.Land);
        }

        /// <summary>
        /// Sets the completion display name of one field in every doctype setting it has.
        /// </summary>
        private void UpdateCompletionDisplayText(string internalFieldName, string translationKey)
        {
            // Unlike the lookups in UpdateFieldsCompletionBehaviour, a missing field is tolerated
            // here and simply skipped.
            var field = _fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null)
            {
                return;
            }

            var settingContainer = _completionFieldBehaviorService.GetSettingContainer(field.Id);
            if (settingContainer != null)
            {
                foreach (var setting in settingContainer.DoctypeSettings)
                {
                    // For language 1031 the translation key itself is stored as the text; for 2057
                    // the result of the translation service is stored, with the key also passed as
                    // the third argument.
                    setting.DisplayNameTranslationContainer.SetText(1031, translationKey);
                    var translateGerman = _translationService.Translate(translationKey, 2057, translationKey);
                    setting.DisplayNameTranslationContainer.SetText(2057, translateGerman);
                }

                // One save per field covers the changes to all of its doctype settings.
                _completionFieldBehaviorService.Update(settingContainer);
            }
        }

        /// <summary>
        /// Sets the IncludeNullValueInSearch flag on organization unit columns across all value
        /// lists except one.
        /// </summary>
        private void UpdateValueListConfigToSetIncludeNullValuesInSearch()
        {
            var valueLists = _valueListService.GetValueLists();

            foreach (var valueList in valueLists)
            {
                // This value list is excluded by exact name and left unchanged.
                if (valueList.Name == "CompanyOrganizationvalreZa3")
                {
                    continue;
                }

                // This records whether the list has any CompanyOrganizationalUnit column, so only
                // such lists are saved.
                var setColumnConfigForArticleFields = false;
                foreach (var valueListColumn in valueList.ValueListDescription.ValueListColumnDescriptions)
                {
                    // This is a prefix match. For example, CompanyOrganizationalUnit2 and 3 get
                    // false, while CompanyOrganizationalUnit4 or a column named
                    // CompanyOrganizationalUnit12 gets true.
                    if (valueListColumn.ColumnName.StartsWith("CompanyOrganizationalUnit"))
                    {
                        if (valueListColumn.ColumnName == "CompanyOrganizationalUnit2" ||
                            valueListColumn.ColumnName == "CompanyOrganizationalUnit3")
                        {
                            valueListColumn.IncludeNullValueInSearch = false;
                        }
                        else
                        {
                            valueListColumn.IncludeNullValueInSearch = true;
                        }

                        setColumnConfigForArticleFields = true;
                    }
                }

                // A list is saved whenever it has at least one matching column, even if the flags
                // already had these values.
                if (setColumnConfigForArticleFields)
                {
                    _valueListService.Update(valueList);
                }
            }
        }

        /// <summary>
        /// Moves completion display behaviours toward fixed values. SupplierRefId becomes Hide
        /// wherever it is shown in any way. DocumentInputType and CompanyOrganizationvalreZa3
        /// become Show wherever they are Hide or ShowOnlyForLearning. All other behaviour values
        /// are left as they are.
        /// </summary>
        private void UpdateFieldsCompletionBehaviour()
        {
            // Update SupplierRefId, Field should not be shown in completion
            var fieldSupplierRefId = _fieldService.GetFieldByInternalName("SupplierRefId");
            // The field lookup result is used without a null check, so SupplierRefId has to exist.
            var completionSettingContainer = _completionFieldBehaviorService.GetSettingContainer(fieldSupplierRefId.Id);
            if (completionSettingContainer != null)
            {
                foreach (var doctypeDisplaySetting in completionSettingContainer.DoctypeSettings)
                {
                    var behavior = doctypeDisplaySetting.DisplayBehaviour.DisplayBehaviour;
                    // Only these three values become HiddenField; a setting that is already
                    // HiddenField, or has any other value, is not touched.
                    if (behavior == CompletionFieldBehavior.OptionalField ||
                        behavior == CompletionFieldBehavior.MustBeSafe ||
                        behavior == CompletionFieldBehavior.ShowOnlyIfValueExists)
                    {
                        doctypeDisplaySetting.DisplayBehaviour = FieldDisplayBehaviour.GetFieldBehaviour(CompletionFieldBehavior.HiddenField);
                    }
                }

                // The container is saved whether or not any setting changed.
                _completionFieldBehaviorService.Update(completionSettingContainer);
            }

            // Update DocumentInputType and CompanyOrganizationvalreZa3,
            // Hide and ShowOnlyForLearning must not be set for completion, therefore set to Show
            List<string> internalFieldNameList = new List<string>
            {
                "DocumentInputType",
                "CompanyOrganizationvalreZa3",
            };
            // Both fields follow the same rule: HiddenField or MustBeSafe becomes OptionalField,
            // and other values stay. A missing setting container is skipped, but a missing field
            // is not checked for.
            foreach (var internalFieldName in internalFieldNameList)
            {
                var field = _fieldService.GetFieldByInternalName(internalFieldName);
                var completionSettingContainer2 = _completionFieldBehaviorService.GetSettingContainer(field.Id);

                if (completionSettingContainer2 == null)
                {
                    continue;
                }

                foreach (var doctypeDisplaySetting in completionSettingContainer2.DoctypeSettings)
                {
                    var behavior = doctypeDisplaySetting.DisplayBehaviour.DisplayBehaviour;
                    if (behavior == CompletionFieldBehavior.HiddenField ||
                        behavior == CompletionFieldBehavior.MustBeSafe)
                    {
                        doctypeDisplaySetting.DisplayBehaviour =
                            FieldDisplayBehaviour.GetFieldBehaviour(CompletionFieldBehavior.OptionalField);
                    }
                }

                _completionFieldBehaviorService.Update(completionSettingContainer2);
            }
        }

        /// <summary>
        /// Builds the info text for the inherited step of the same name.
        /// </summary>
        private void MoveReadyDocumentsInCompletionToRecognition()
        {
            // German info text in two sentences; the second sentence begins with a space, so the
            // joined text reads correctly.
            var infoText =
                "Mit diesem Update wird das Feld 'Personenkonto' eingeführt, das eine zentrale Rolle in der Erkennung und dem Export einnimmt.";
            infoText +=
                " Das Personenkonto wird durch die Erkennung aus Empfänger oder Absender ermittelt.";

            // Hands the text to the inherited overload of the same name.
            MoveReadyDocumentsInCompletionToRecognition(infoText);
        }

        /// <summary>
        /// Runs the embedded SQL scripts for this version.
        /// </summary>
        private void RunScripts()
        {
            // Each script is preceded by a status message, and the scripts run one after another
            // in the order written; their bodies come from the project resources.
            WriteInfoToUI("Aktualisiere dbo.docoments");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_16_AddPersonalAccountFieldsToTableDocuments);

            WriteInfoToUI("Aktualisiere Statitikeinstellungen");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_16_CopyTrainingStatistcSettingsFromSupplierToPersonalaccount);

            WriteInfoToUI("Aktualisiere AddressMappings");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_16_AddColumnsToAddressMappingsCoeColumns2to7);

            WriteInfoToUI("Aktualisiere V_AddressesSender");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_16_AlterV_AddressesSender);

            WriteInfoToUI("Aktualisiere V_AddressesReceiver");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_16_AlterV_AddressesReceiver);

            WriteInfoToUI("Update_4_11_16_Change_Sender_To_PersonalAccount_In_RuleConditions");
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_16_Change_Sender_To_PersonalAccount_In_RuleConditions);
        }

        /// <summary>
        /// Creates the PersonalAccount field with its value list and attaches it to every doctype.
        /// </summary>
        private void CreateFieldAndValueListPersonalAccount(IServiceFactory serviceFactory)
        {
            WriteInfoToUI("Erstelle Feld und Werteliste für Personenkonto");

            // The doctype cache is refreshed before GetDoctypes, so the loop below uses what the
            // cache then holds.
            _doctypeService.InitCache(true);
            var textFieldType = _fieldTypeService.GetFieldTypeByInternalName("Text");
            var doctypes = _doctypeService.GetDoctypes();

            // Both the internal name and the display name are PersonalAccount.
            // InitPersonalAccountValueList is passed as the callback that builds the value list,
            // and it requires the field to be stored already.
            var field = StandardBookingSettings.CreateFieldAndValueListIfNotExits(WriteInfoToUI, serviceFactory,
                _fieldService, textFieldType,
                "PersonalAccount", "PersonalAccount",
                FieldValueType.Value.Text,
                InitPersonalAccountValueList);
            // This flag is set on the object that was returned and then saved.
            field.RelevantForDecisions = true;
            _fieldService.Update(field);

            foreach (var doctype in doctypes)
            {
                // For every doctype, the field is added with 0 as the third argument, and its
                // completion setting is created as OptionalField under the field's display name.
                _doctypeService.AddFieldToDoctype(field.Id, doctype.Id, 0);
                CreateFieldHelper.SetDoctypeDisplaySetting(
                    _completionFieldBehaviorService,
                    field.Id,
                    doctype.Id,
                    field.DisplayName,
                    CompletionFieldBehavior.OptionalField);
            }
        }

        /// <summary>
        /// Value list initializer passed to CreateFieldAndValueListIfNotExits; it returns the value
        /// list that belongs to the field.
        /// </summary>
        private IValueList InitPersonalAccountValueList(Field fieldForValueList, IServiceFactory serviceFactory,
            IFieldService fieldService)
        {
            // Rejects fields whose Id is not above 0, meaning not yet stored; for example, Id 0
            // throws OperationCanceledException.
            if (!(fieldForValueList.Id > 0))
            {
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            }

            // If the field already has a value list, the first one is returned unchanged, so a
            // repeated run does not set texts or columns again.
            if (fieldForValueList.ValueLists.Any())
            {
                // already configured
                return fieldForValueList.ValueLists.First();
            }

            // The field CompanyOrganizationvalreZa3 must exist and have a value list, otherwise
            // the update stops with an exception. That value list is not used any further here.
            var companyField = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            if (companyField == null)
            {
                throw new ArgumentNullException(nameof(companyField),
                    "CompanyOrganizationvalreZa3 Feld muss vorhanden sein");
            }

            if (!companyField.ValueLists.Any())
            {
                throw new Exception("CompanyOrganizationvalreZa3 Feld enthält keine Werteliste");
            }

            // Display name: language 1031 gets the key, and 2057 gets its translation, the same
            // pattern as UpdateCompletionDisplayText.
            fieldForValueList.DisplayNameTranslationContainer.SetText(1031, TranslationKeys.Personenkonto);
            fieldForValueList.DisplayNameTranslationContainer.SetText(2057,
                _translationService.Translate(TranslationKeys.Personenkonto, 2057, TranslationKeys.Personenkonto));

            // Gets the field's value list of type PersonalAccount or creates one; the final true
            // argument is passed on unchanged.
            var targetValueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList,
                _valueListService, ValueListType.Value.PersonalAccount, true);

            // Columns are added or updated before the list is stored, so InsertOrUpdate saves them
            // together with the list.
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList);

            _valueListService.InsertOrUpdate(targetValueList);
            // The list is attached only when the field's collection is still empty after
            // GetOrCreateValueList, which keeps it from being added a second time.
            if (fieldForValueList.ValueLists.Count == 0)
            {
                fieldForValueList.ValueLists.Add(targetValueList);
            }

            // The field is saved last and carries the display names and value list link set above.
            fieldService.Update(fieldForValueList);

            return targetValueList;
        }

        /// <summary>
        /// Defines every column of the personal account value list in one place.
        /// </summary>
        private void AddOrUpdateValueListColumnsForPersonalAccount(IValueList targetValueList)
        {
            if (targetValueList == null)
            {
                throw new ArgumentNullException(nameof(targetValueList));
            }

            // Number is the only SearchKeyOne column, and Number and Company are the only columns
            // with showValueInText set to true.
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Number",
                TranslationKeys.Nummer, ValueListColumnType.SearchKeyOne, true);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Number2",
                TranslationKeys.Nummer2, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Description",
                TranslationKeys.Beschriftung, ValueListColumnType.SearchKeyTwo);
            // DescriptionSynonyms is the only Keywords column; every column not given another type
            // is SearchKeyTwo.
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "DescriptionSynonyms",
                TranslationKeys.BeschriftungSynonyme, ValueListColumnType.Keywords);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Company",
                TranslationKeys.Firma, ValueListColumnType.SearchKeyTwo, true);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "CompanySynonyms",
                TranslationKeys.FirmaSynonyme, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Salutation",
                TranslationKeys.Anrede, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Title",
                TranslationKeys.Titel, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "FirstName",
                TranslationKeys.Vorname, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Surname",
                TranslationKeys.Nachname, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Street",
                TranslationKeys.Straße, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "StreetSynonyms",
                TranslationKeys.StrasseSynonyme, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Zipcode",
                TranslationKeys.Plz, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "City",
                TranslationKeys.Ort, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Country",
                TranslationKeys.Land, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Email",
                TranslationKeys.Email, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Phone",
                TranslationKeys.Telefon, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Fax",
                TranslationKeys.Fax, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "SalesTaxId",
                TranslationKeys.UmsatzsteuerId, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "TaxNumber",
                TranslationKeys.Steuernummer, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Iban",
                TranslationKeys.Iban, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "AccountNumber",
                TranslationKeys.Kontonummer, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "BankCode",
                TranslationKeys.Bankleitzahl, ValueListColumnType.SearchKeyTwo);
            
            // Bank data repeats in five sets; sets 2 to 5 use internal names with a space before
            // the digit, for example Iban 2.
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Iban 2",
                TranslationKeys.Iban2, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "AccountNumber 2",
                TranslationKeys.Kontonummer2, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "BankCode 2",
                TranslationKeys.Bankleitzahl2, ValueListColumnType.SearchKeyTwo);
            
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Iban 3",
                TranslationKeys.Iban3, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "AccountNumber 3",
                TranslationKeys.Kontonummer3, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "BankCode 3",
                TranslationKeys.Bankleitzahl3, ValueListColumnType.SearchKeyTwo);
            
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Iban 4",
                TranslationKeys.Iban4, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "AccountNumber 4",
                TranslationKeys.Kontonummer4, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "BankCode 4",
                TranslationKeys.Bankleitzahl4, ValueListColumnType.SearchKeyTwo);
            
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Iban 5",
                TranslationKeys.Iban5, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "AccountNumber 5",
                TranslationKeys.Kontonummer5, ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "BankCode 5",
                TranslationKeys.Bankleitzahl5, ValueListColumnType.SearchKeyTwo);

            // Five workflow step user columns, whose internal names also contain spaces.
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Workflowschritt 1 Benutzer", TranslationKeys.Workflowschritt1Benutzer,
                ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Workflowschritt 2 Benutzer", TranslationKeys.Workflowschritt2Benutzer,
                ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Workflowschritt 3 Benutzer", TranslationKeys.Workflowschritt3Benutzer,
                ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Workflowschritt 4 Benutzer", TranslationKeys.Workflowschritt4Benutzer,
                ValueListColumnType.SearchKeyTwo);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList, "Workflowschritt 5 Benutzer", TranslationKeys.Workflowschritt5Benutzer,
                ValueListColumnType.SearchKeyTwo);
            
            // Organization units 2 to 7 map in order onto TextSearch through TextSearch6;
            // UpdateValueListConfigToSetIncludeNullValuesInSearch later sets their null-value
            // search flags.
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList,
                "CompanyOrganizationalUnit2", TranslationKeys.FirmaOrganisationsEinheit2,
                ValueListColumnType.TextSearch);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList,
                "CompanyOrganizationalUnit3", TranslationKeys.FirmaOrganisationsEinheit3,
                ValueListColumnType.TextSearch2);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList,
                "CompanyOrganizationalUnit4", TranslationKeys.FirmaOrganisationsEinheit4,
                ValueListColumnType.TextSearch3);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList,
                "CompanyOrganizationalUnit5", TranslationKeys.FirmaOrganisationsEinheit5,
                ValueListColumnType.TextSearch4);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList,
                "CompanyOrganizationalUnit6", TranslationKeys.FirmaOrganisationsEinheit6,
                ValueListColumnType.TextSearch5);
            AddOrUpdateValueListColumnsForPersonalAccount(targetValueList,
                "CompanyOrganizationalUnit7", TranslationKeys.FirmaOrganisationsEinheit7,
                ValueListColumnType.TextSearch6);
        }

        /// <summary>
        /// Adds or updates one column and gives it its 2057 display text.
        /// </summary>
        private void AddOrUpdateValueListColumnsForPersonalAccount(IValueList targetValueList,
            string internalNameValueListColumn, string displayName, ValueListColumnType valueListColumnType,
            bool showValueInText = false)
        {
            // Both fixed true arguments apply to every column; the helper returns the column
            // description, and the 2057 text is then set on it.
            var newColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(targetValueList,
                internalNameValueListColumn, displayName, showValueInText, true, true,
                valueListColumnType);

            // Only the 2057 text is set here, translated from the display name key, with the key
            // also passed as the third argument.
            newColumnDescription.DisplayNameTranslationContainer.SetText(2057,
                _translationService.Translate(displayName, 2057, displayName));
        }

        /// <summary>
        /// Adds the PersonalAccount column to every lookup table except Sender.
        /// </summary>
        private void AddPersonalAccountToLookupTables()
        {
            var lookupTables = _lookupTableService.GetLookupTables();

            foreach (var lookupTable in lookupTables)
            {
                // The comparison ignores case, so both Sender and SENDER are skipped.
                if (string.Equals(lookupTable.InternalName, "Sender", StringComparison.OrdinalIgnoreCase))
                {
                    // Tabelle 'Sender' wurde zu 'PersonalAccount' umbenannt,
                    // deshalb muss 'PersonalAccount' nicht zusätzlich als Feld in der Tabelle eingetragen werden.
                    continue;
                }

                // Every other table is saved after the check, even when no field was added.
                AddPersonalAccountToLookupTableFields(lookupTable.Fields);
                _lookupTableService.UpdateLookupTable(lookupTable);
            }
        }

        /// <summary>
        /// Adds PersonalAccount only to tables that already have a SupplierRefId column.
        /// </summary>
        private void AddPersonalAccountToLookupTableFields(ICollection<FieldForLookup> fieldsForLookup)
        {
            if (fieldsForLookup.Any(fieldForLookup => fieldForLookup.InternalNameOfField == "SupplierRefId"))
            {
                // Relies on the field created by CreateFieldAndValueListPersonalAccount earlier in
                // ExecuteUpdate.
                var personalAccountField = _fieldService.GetFieldByInternalName("PersonalAccount");
                var fieldForLookupPersonalAccount = FieldForLookup.Convert(personalAccountField, "");
                // The field is added to the passed collection, which is the table's own Fields, so
                // the caller's UpdateLookupTable saves it.
                fieldsForLookup.Add(fieldForLookupPersonalAccount);
            }
        }
    }
}
