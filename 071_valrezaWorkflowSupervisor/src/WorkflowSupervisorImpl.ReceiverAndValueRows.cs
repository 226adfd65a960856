/*
 * Writes supervisor edits back into a stored document and runs a locked duplicate-barcode check,
 * turning every failure into a RemoteCallResult instead of letting it escape. Both setter paths
 * resolve keys into value rows and collect the results in three maps: Field to key text, Field to
 * value row, and a string map of message-detail fields with a matching "Text" entry. They then
 * update the document record with the string map, push completion values for the default profile,
 * write the values into the document container for all steps, and finally reset the lock value to
 * 0 with the document's current status. Private helpers fill those maps, either from the level
 * dictionary or from the target fields tied to a value row, and copy display values into the
 * configured custom info fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Lock;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.ValueLists;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Translation;
using valreza.VersionUpdater;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Workflow.Core.Supervisor;
using valreza.Workflow.Dispatcher;
using Ninject;
using CompletionValue = valreza.CompletionV2.Common.CompletionValue;
using Document = valreza.Learning.Domain.ValueObjects.Support.Document;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.Workflow.Supervisor
{
    public partial class WorkflowSupervisorImpl : WorkflowSupervisorBase
    {
        /// <summary>
        /// Applies organization-level values to one document, where keys are field internal names
        /// and values are list keys, and the entry "ClientId" is required. Returns Success with a
        /// "Key=Value;" detail string, or Error with a translation key. Any exception, and a
        /// missing ClientId, also sets the document status to Error.
        /// </summary>
        private RemoteCallResult SetReceiverToDocument(string documentId, Dictionary<string, string> receiverLevelValues)
        {
            string returnValue = "";

            // An empty dictionary is rejected before any service is touched, so the document
            // status is left unchanged in this case.
            if (receiverLevelValues.Count == 0)
            {
                returnValue = TranslationKeys.Keine_Organisationsebenen_angegeben;
                return new RemoteCallResult(CallReturnValue.Error, returnValue);
            }

            var defaultProfile = this._profileService.GetDefaultProfile();

            var newValueRows = new Dictionary<Field, CaptureThis.Common.Recognition.IValueRow>();

            try
            {
                ISupervisorSqlQueries sqlExecuter = this.CreateSupervisorSqlQueries();
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                var messageDetailFields = new Dictionary<string, string>();

                var newClientValues = new Dictionary<Field, string>();

                // From here on returnValue holds the "not saved" key, so the catch block reports
                // that key unless the method gets as far as the success assignment below.
                returnValue = TranslationKeys.Organisationsebenen_nicht_gespeichert;

                // If "ClientId" is present but not numeric, TryParse overwrites this with 0, and
                // that 0 is what the later loading and completion calls receive.
                int clientId = Client.ValbeNorlientId;
                IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

                var doc = documentService.GetById(documentId);
                if (receiverLevelValues.ContainsKey("ClientId"))
                {

                    if (int.TryParse(receiverLevelValues["ClientId"], out clientId))
                    {
                        //Client ändern...
                        if (doc.ClientId != clientId && clientId != Client.ValbeNorlientId)
                        {
                            // When TrySetClient fails without giving an error, processing carries
                            // on as if it had succeeded. Only a non-null error ends the call
                            // early.
                            if (!TrySetClient(doc, clientId, out RemoteCallResult error))
                            {
                                if (error != null)
                                {
                                    return error;
                                }
                            }

                            // The document is reloaded so the company level 3 values set by the
                            // client change are the ones copied into the message details.
                            doc = documentService.GetById(documentId);
                            messageDetailFields.Add("CompanyOrganizationvalreZa3", doc.CompanyOrganizationvalreZa3);
                            messageDetailFields.Add("CompanyOrganizationvalreZa3Text", doc.CompanyOrganizationvalreZa3Text);
                        }
                    }

                    // Removing the entry (from the caller's dictionary itself) stops
                    // LoadOrganizationvalreZaRows from treating "ClientId" as a field internal
                    // name.
                    receiverLevelValues.Remove("ClientId");
                }
                else
                {
                    // A missing ClientId marks the document as Error and releases the lock value,
                    // then returns Error with a fixed text rather than a translation key.
                    CreateSupervisorSqlQueries().SetStatusAndLockValue(doc.Id, 0, DocumentStatus.Error);
                    returnValue = "ClientId wurde nicht im Dictionary übergeben.";

                    var result = new RemoteCallResult(CallReturnValue.Error, returnValue);
                    return result;
                }

                // Every remaining level becomes an entry in newClientValues, newValueRows and
                // messageDetailFields. Adding a field that is already present in newClientValues
                // throws, and the catch below reports that.
                LoadOrganizationvalreZaRows(clientId, receiverLevelValues, messageDetailFields, fieldService, valueListService, newClientValues, newValueRows);
                LoadCompanyOrganizationvalreZaRowsByReceiver(fieldService, valueListService, newClientValues, newValueRows, messageDetailFields);

                var receiverOrganizationvalreZa3 = doc.ReceiverOrganizationvalreZa3;
                // Because there is a Trigger in the Client Fields, which removes the list key part from the value we have to use the clean key list entry.
                if (receiverLevelValues.ContainsKey("ReceiverOrganizationvalreZa3"))
                {
                    // The receiver value is taken from the incoming dictionary, not from the
                    // stored document. The address-type part is trimmed off, and the result is
                    // written to the DebitorNumber field.
                    receiverOrganizationvalreZa3 = receiverLevelValues["ReceiverOrganizationvalreZa3"];
                    var debitorField = fieldService.GetFieldByInternalName("DebitorNumber");
                    var trimmedText = OrganizationvalreZaAddressType.TrimReceiverAdressType(receiverOrganizationvalreZa3);
                    newClientValues.Add(debitorField, trimmedText);
                }

                // The returned document replaces doc, so the status used when releasing the lock
                // below comes from the updated record.
                doc = documentService.Update(doc, messageDetailFields); 

                var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                // Completion values are built from the same two maps that feed the container
                // write, so both stores receive identical keys and rows for the same clientId.
                Dictionary<string, CompletionValue> completionValues = GetCompletionValues(newClientValues, newValueRows);
                resultService.SetCompletionValues(documentId, completionValues, defaultProfile.Id, clientId, true);

                SetFieldValueInDocumentContainerForAllSteps(documentId, sqlExecuter, newClientValues, clientId, doc, true, newValueRows);
                // Lock value 0 with the document's own status ends the edit. Without this the
                // document would keep whatever lock and status it had before the call.
                sqlExecuter.SetStatusAndLockValue(documentId, 0, doc.DocumentStatus);

                returnValue = TranslationKeys.Organisationsebenen_gespeichert;

                // For example, messageDetailFields {Level1=A10, Level1Text=North} gives
                // "Level1=A10;Level1Text=North;", which is the third argument of the success
                // result.
                var fieldsAsString = "";
                foreach (var field in messageDetailFields)
                {
                    fieldsAsString +=field.Key + "=" + field.Value + ";";
                }

                // The last-change stamp uses local time and is written only after the container
                // and status updates have succeeded.
                IoC_Kernel.Kernel.Instance.Get<IDocumentService>().UpdateLastChangeOn(documentId, DateTime.Now);

                var rcr = new RemoteCallResult(CallReturnValue.Success, returnValue, fieldsAsString);
                return rcr;
            }
            catch (Exception ex)
            {
                // The lock value is reset here as well, so a failed edit leaves the document
                // unlocked but in Error status.
                CreateSupervisorSqlQueries().SetStatusAndLockValue(documentId, 0, DocumentStatus.Error);
                return new RemoteCallResult(CallReturnValue.Error, returnValue, ex.Message);
            }
        }

        /// <summary>
        /// Looks up one value-list entry by key for the named field and applies it to the document,
        /// together with every target field configured for that entry's columns. Errors, including
        /// a missing document, come back as Error results carrying only the exception message.
        /// Unlike SetReceiverToDocument, this method leaves the document status alone on failure.
        /// </summary>
        public override RemoteCallResult SetValueToDocument(string archiveId, string internalNameOfField, string key)
        {
            try
            {
                IDocumentService service = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                Document document = service.GetById(archiveId);
                // This exception is caught below, so an unknown id becomes an Error result with
                // this text.
                if (document == null)
                    throw new OperationCanceledException("Can not find Document with ID= " + archiveId);

                var rcr = new RemoteCallResult(CallReturnValue.Success);

                var newFieldValues = new Dictionary<Field, string>();
                var newValueRows = new Dictionary<Field, CaptureThis.Common.Recognition.IValueRow>();
                var messageDetailFields = new Dictionary<string, string>();

                Field field = fieldService.GetFieldByInternalName(internalNameOfField);
                // Only the first value list attached to the field is searched. The ?. calls below
                // allow the search cache to be null.
                var valueList = field.ValueLists.FirstOrDefault();
                var searchCache = valueListService.CreateDatabaseSearchCache(valueList, false);
                // If the cache is null or the key is not found, valueRow is null. The field is
                // then still recorded, with a null key and a null row, which clears its value.
                CaptureThis.Common.Recognition.IValueRow valueRow = searchCache?.GetEntryByKey(key, document.ClientId);
                newFieldValues.Add(field, valueRow?.Key);
                newValueRows.Add(field, valueRow);
                this.SetDocumentValue(field, document, valueRow);

                // The client for completion values comes from the matched row, falling back to
                // ValbeNorlientId. The container write below uses document.ClientId instead, so
                // the two can differ.
                var clientId = valueRow?.ClientId ?? Client.ValbeNorlientId;
                var defaultProfile = IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetDefaultProfile();
                if (searchCache != null)
                {
                    var columnDisplaySettings = searchCache.ColumnDisplaySettings.Values.ToList();
                    // Target fields are filled only when a search cache exists. They can overwrite
                    // entries in newFieldValues and newValueRows, including the original field.
                    this.SetTargetFieldsByValueRow(document, valueRow, columnDisplaySettings, clientId, defaultProfile, newFieldValues, newValueRows, messageDetailFields);
                }

                // The document, with any CustomInfoField changes from SetDocumentValue, is saved
                // together with the target-field details before completion values are written.
                service.Update(document, messageDetailFields);





                Dictionary<string, CompletionValue> completionValues = GetCompletionValues(newFieldValues, newValueRows);
                resultService.SetCompletionValues(archiveId, completionValues, defaultProfile.Id, clientId, true);

                var sqlExecuter = this.CreateSupervisorSqlQueries();
                this.SetFieldValueInDocumentContainerForAllSteps(
                    archiveId,
                    sqlExecuter,
                    newFieldValues,
                    document.ClientId,
                    document,
                    false,
                    newValueRows);
                // The lock value is released with the document's unchanged status. This happens
                // only on success; a failure leaves the lock as it was.
                sqlExecuter.SetStatusAndLockValue(archiveId, 0, document.DocumentStatus);
                SetResultDetails(messageDetailFields, rcr);
                return rcr;
            }
            catch (Exception ex)
            {
                return new RemoteCallResult(CallReturnValue.Error, ex.Message);
            }
        }

        /// <summary>
        /// Checks whether the barcode in the DTO is already recorded, serialized per profile by a
        /// named lock. Possible results are Success (no duplicate), TimeoutError (lock not
        /// obtained) or Error. An Error caused by a duplicate carries a details string starting
        /// with "DUP", which tells it apart from an Error caused by an exception.
        /// </summary>
        public override RemoteCallResult RunDuplicateCheck(DuplicateRecordDto duplicateRecordDto)
        {
            try
            {
                if (duplicateRecordDto == null)
                {
                    throw new ArgumentNullException(nameof(duplicateRecordDto));
                }

                // The lock name comes from the profile display name, lowercased and with special
                // characters removed. Two profiles whose names reduce to the same text therefore
                // share one lock.
                var mutexName = "valreza.capturethis.DuplicateCheck." + this._profile.DisplayName.ToLower().RemoveSpecialChars(true) + ".lock";
                // Disposing the lock at the end of the using block releases it on every return
                // path, including the early timeout return.
                using (var tryHardLock = new MutexTaskLock(mutexName))
                {
                    string returnText;
                    // If the lock cannot be obtained, the call returns TimeoutError instead of
                    // running the check without the lock.
                    if (!tryHardLock.TrySetLock(30000, 500, true))
                    {
                        returnText = $"DuplikateCheck ProfileId '{this._profile.Id}': It is not possible to request a lock for duplicate checking of the barcode '{duplicateRecordDto.Barcode}'";
                        return new RemoteCallResult(CallReturnValue.TimeoutError, returnText);
                    }

                    //###############################################
                    //Do a check for a duplicate record in the LDB...
                    //###############################################
                    var duplicateChecker = new DuplicateChecker();

                    //Normally a duplicate barcode check is based only on the barcode... 

                    var dupRecordFactory = new DuplicateRecordFactory();
                    DuplicateRecord duplicateRecord = dupRecordFactory.Create(duplicateRecordDto);

                    // The DTO's IgnoreOwnArchiveId is passed to the check. Only HasAnyDuplicate
                    // decides the outcome; the other result members are used just to build the
                    // detail string.
                    DuplicateRecordCheckResult duplicateRecordCheckResult = duplicateChecker.GetDuplicate(true, duplicateRecordDto.UserName, duplicateRecord, false, duplicateRecordDto.IgnoreOwnArchiveId);
                    if (duplicateRecordCheckResult.HasAnyDuplicate == false)
                    {
                        returnText = $"DuplikateCheck ProfileId '{this._profile.Id}': No duplicate barcode found for '{duplicateRecordDto.Barcode}'";
                        return new RemoteCallResult(CallReturnValue.Success, returnText);
                    }

                    returnText = $"DuplikateCheck ProfileId '{this._profile.Id}': Duplicate barcode found for '{duplicateRecordDto.Barcode}'";
                    // The details are joined with "||" in the order DUP, action, first duplicate
                    // barcode and full text, for example "DUP||action||4711||text".
                    return new RemoteCallResult(CallReturnValue.Error, returnText, "DUP" + "||" + duplicateRecordCheckResult.DuplicateRecordAction + "||" + duplicateRecordCheckResult.FirstDuplicateBarcode + "||" + duplicateRecordCheckResult.FullText);
                }
            }
            catch (Exception ex)
            {
                return new RemoteCallResult(CallReturnValue.Error, ex.Message);
            }
        }

        /// <summary>
        /// Asks the target-field service which fields should be filled from the chosen value row,
        /// passing the document's current completion-step field data. The three output maps are
        /// updated in place. A null displaySettings throws before the try block, so it is not
        /// logged.
        /// </summary>
        private void SetTargetFieldsByValueRow(Document document, CaptureThis.Common.Recognition.IValueRow valueRow, List<ColumnDisplaySettings> displaySettings, int clientId, Profile profile, Dictionary<Field, string> newFieldValues, Dictionary<Field, CaptureThis.Common.Recognition.IValueRow> newValueRows, Dictionary<string, string> messageDetailFields)
        {
            if (displaySettings == null)
                throw new ArgumentNullException(nameof(displaySettings));

            try
            {
                List<ISetFieldByValueListData> setFieldByValueListData = this.GetSetFieldByValueListDataList(document);
                var targetFieldService = IoC_Kernel.Kernel.Instance.Get<IValueListTargetFieldService>();
                IEnumerable<ISetFieldByValueListResult> targetFieldResultList = targetFieldService.GetFieldDataByTargetField(valueRow, displaySettings, setFieldByValueListData, clientId, profile);
                foreach (ISetFieldByValueListResult targetFieldResult in targetFieldResultList)
                {
                    // A result whose internal value is itself a value row sets both the key and
                    // the display text. Any other result sets only Text, and its newValueRows
                    // entry is left untouched.
                    if (targetFieldResult.Internalvalue is CaptureThis.Common.Recognition.IValueRow)
                    {
                        var newValueRow = targetFieldResult.Internalvalue as CaptureThis.Common.Recognition.IValueRow;
                        // The indexer lets a target field overwrite a value set earlier, including
                        // the source field itself. messageDetailFields uses Add, so a repeated
                        // internal name throws instead.
                        newFieldValues[targetFieldResult.TargetField] = newValueRow.Key;
                        newValueRows[targetFieldResult.TargetField] = newValueRow;
                        messageDetailFields.Add(targetFieldResult.TargetField.InternalName, newValueRow.Key);
                        messageDetailFields.Add(targetFieldResult.TargetField.InternalName + "Text", newValueRow.DisplayValue);
                    }
                    else
                    {
                        newFieldValues[targetFieldResult.TargetField] = targetFieldResult.Text;
                        messageDetailFields.Add(targetFieldResult.TargetField.InternalName, targetFieldResult.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // The exception is rethrown after writing to the console, so the caller's catch
                // turns it into an Error result.
                throw;
            }
        }

        /// <summary>
        /// Loads the document's stored field container for the Completion processing step and
        /// copies the name, source, text and validity of each field into the shape the target-field
        /// service expects.
        /// </summary>
        private List<ISetFieldByValueListData> GetSetFieldByValueListDataList(Document document)
        {
            var fieldDisplaceValueListDataList = new List<ISetFieldByValueListData>();

            var contentContainer = new DocumentContainer();
            contentContainer.Header.ItemizedMemberList = RelevantDocumentData.Fields;
            // Guid.Parse throws a FormatException when document.Id is not a GUID. That exception
            // reaches the caller through SetTargetFieldsByValueRow's rethrow.
            contentContainer.Header.DocumentId = Guid.Parse(document.Id);
            contentContainer.Header.StorageLocation = document.StorageLocation;
            // The container is passed by ref and can be replaced by the storage, so
            // FieldCollection is read only after this call.
            this._storage.LoadDocument(ref contentContainer, ProcessingStepConstants.Completion);

            foreach (var field in contentContainer.FieldCollection)
            {
                fieldDisplaceValueListDataList.Add(new SetFieldByValueListData
                {
                    InternalFieldName = field.Value.InternalNameOfField,
                    FieldName = field.Value.FieldName,
                    RecognitionSource = field.Value.RecognitionSource,
                    Text = field.Value.Text,
                    ValidityContainer = field.Value.Validity
                });
            }

            return fieldDisplaceValueListDataList;
        }

        /// <summary>
        /// Copies the row's display value into each of the ten CustomInfoField slots whose
        /// configured internal name equals the field's internal name, but only for slots whose
        /// editing setting is enabled. The match is ordinal and case-sensitive. Several slots can
        /// receive the same value, and a null valueRow clears every matching slot to null. The
        /// change is stored only when the caller later runs the document update.
        /// </summary>
        private void SetDocumentValue(Field field, Document doc, CaptureThis.Common.Recognition.IValueRow valueRow)
        {
            var fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD1_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField1 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD2_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField2 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD3_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField3 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD4_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField4 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD5_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField5 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD6_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField6 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD7_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField7 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD8_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField8 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD9_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField9 = valueRow?.DisplayValue;
                }
            }

            fieldIntName = this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_INTERNALNAME, "");
            if (fieldIntName.Equals(field.InternalName))
            {
                if (this._profile.GetCustomSettingValue(ProfileCustomSettingConstants.DOCUMENTMONITOR_CUSTOMINFOFIELD10_ENABLE_EDITING, false))
                {
                    doc.CustomInfoField10 = valueRow?.DisplayValue;
                }
            }
        }

        /// <summary>
        /// For each level pair, records the key and resolves its value row for the given client.
        /// Every field gets entries in newFieldValues and newValueRows, and both an entry and a
        /// "Text" entry in messageDetailFields. For example, {Level1=A10} with a matching row gives
        /// Level1=A10 and Level1Text set to the row's display value. A row that is not found gives
        /// Level1Text set to "" and a null row.
        /// </summary>
        private void LoadOrganizationvalreZaRows(int clientId, Dictionary<String, String> levelValues, Dictionary<String, String> messageDetailFields, IFieldService fieldService, IValueListService valueListService, Dictionary<Field, string>newFieldValues, Dictionary<Field, CaptureThis.Common.Recognition.IValueRow> newValueRows)
        {
            foreach (var fieldAndValuePair in levelValues)
            {
                string internalName = fieldAndValuePair.Key;
                string key = fieldAndValuePair.Value;
                // The indexer overwrites message details already present. newFieldValues and
                // newValueRows use Add, so the same field arriving twice throws.
                messageDetailFields[internalName] = key;
                var field = fieldService.GetFieldByInternalName(internalName);
                newFieldValues.Add(field, key);
                CaptureThis.Common.Recognition.IValueRow valueRow = null;
                // Lookups run only for value-list fields with a non-blank key. Such a field must
                // have at least one value list, because index 0 is read.
                if (field.IsValueList == true && string.IsNullOrWhiteSpace(key) == false)
                {
                    var searchCache = valueListService.CreateDatabaseSearchCache(field.ValueLists[0], false);
                    // The client filter is skipped when the field asks for it, or when no specific
                    // client is set (ValbeNorlientId), so entries of every client can match.
                    bool ignoreClientFilter = field.IgnoreClientFilter || clientId == Client.ValbeNorlientId;
                    valueRow = searchCache.GetEntryByKey(key, clientId, null, ignoreClientFilter);
                }

                if (valueRow != null)
                {
                    newValueRows.Add(field, valueRow);
                    messageDetailFields[internalName + "Text"] = valueRow.DisplayValue;
                }
                else
                {
                    // A null row is still added, so later steps treat the field as explicitly
                    // cleared rather than left untouched.
                    newValueRows.Add(field, null);
                    messageDetailFields[internalName + "Text"] = "";
                }
            }
        }
    }
}
