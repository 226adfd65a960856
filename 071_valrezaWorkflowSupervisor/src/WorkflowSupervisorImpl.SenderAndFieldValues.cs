/*
 * Assigns a sender to a stored document and carries the resulting field values into the document
 * row, the per-step document containers and the result service. SetSenderToDocument loads the
 * document, sets a client first via SetClientToDocument when the supplier number marks one, fills
 * sender properties and saves the row, then SetFieldValueInDocumentContainerForAllSteps locks the
 * document if needed and rewrites each configured step's container through
 * WriteFieldValueToDocumentContainer before status and lock are set back. Field values travel in
 * dictionaries keyed by Field, with optional value rows whose object and display text replace the
 * raw string. Tracking writes are gated on a profile setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Data;
using valreza.Workflow.Core.Domain;
using valreza.Workflow.Core.Supervisor;
using Ninject;
using IDatabaseSearchCache = valreza.Learning.Domain.ValueObjects.Addresses.IDatabaseSearchCache;

namespace valreza.Workflow.Supervisor
{
    public partial class WorkflowSupervisorImpl : WorkflowSupervisorBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowSupervisorImpl));

        private static readonly LastClientConfigSettingsLoad _lastClientConfigSettingsLoad = new LastClientConfigSettingsLoad();

        private static bool _updaterHotfixesExecuted = false;

        /// <summary>
        /// Pairs a station with a connection string; the constructor chains to this() so all fields
        /// hold defaults before the auto-property setters run, which struct constructors need in C#
        /// versions before 11.
        /// </summary>
        private struct StationDBConnection
        {
            public StationDBConnection(string station, string connection) : this()
            {
                Station = station;
                Connection = connection;
            }

            public string Station { get; set; }

            public string Connection { get; set; }
        }

        /// <summary>
        /// For each receiver organization field in newValueRows, adds the matching company field to
        /// all three output collections, with key and display text from the company value list when
        /// the receiver row names a client, or empty otherwise. Dictionary.Add throws
        /// ArgumentException if a company field is already a key, including when two receiver
        /// fields map to the same company field.
        /// </summary>
        private void LoadCompanyOrganizationvalreZaRowsByReceiver(IFieldService fieldService, IValueListService valueListService, Dictionary<Field, string> newFieldValues, Dictionary<Field, IValueRow> newValueRows, Dictionary<string, string> messageDetailFields)
        {
            // ToArray takes a snapshot because the loop adds to newValueRows, and adding to a
            // Dictionary while it is being enumerated throws InvalidOperationException.
            var receiverKeyValuePairs = newValueRows.Where(x => x.Key.IsReceiverOrganizationvalreZaField()).ToArray();

            foreach (var receiverKeyValuePair in receiverKeyValuePairs)
            {
                var companyOrganizationvalreZaFieldName = InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldName(receiverKeyValuePair.Key.InternalName);

                if (companyOrganizationvalreZaFieldName == "CompanyOrganizationvalreZa3")
                {
                    continue;
                }

                var companyField = fieldService.GetFieldByInternalName(companyOrganizationvalreZaFieldName);

                string keyValue = "";
                string textValue = "";
                ValueRow companyValueRow = null;

                // A null row or a key that does not mark a client leaves key and text empty, so
                // the company field is still added, with an empty value and a null row.
                if ((receiverKeyValuePair.Value != null) && OrganizationvalreZaAddressType.IsClient(receiverKeyValuePair.Value.Key))
                {
                    // The client address type is trimmed off the receiver key to give the company
                    // key used for the value-list lookup.
                    keyValue = OrganizationvalreZaAddressType.TrimReceiverAdressType(receiverKeyValuePair.Value.Key, OrganizationvalreZaAddressType.Client);

                    companyValueRow = GetValueRowForCompanyField(keyValue, receiverKeyValuePair.Value.ClientId, companyField, valueListService);

                    if (companyValueRow != null)
                    {
                        textValue = companyValueRow.DisplayValue;
                    }
                    else
                    {
                        // With no row found the key is cleared as well, so the field never keeps a
                        // key without display text.
                        keyValue = "";
                    }
                }

                newFieldValues.Add(companyField, keyValue);
                newValueRows.Add(companyField, companyValueRow);

                messageDetailFields.Add(companyField.InternalName, keyValue);
                // The message details get the key under the internal name and the display text
                // under that name plus "Text".
                messageDetailFields.Add(companyField.InternalName + "Text", textValue);
            }
        }

        /// <summary>
        /// Sets the client through SetClientToDocument and reports success through the return
        /// value. On failure the document gets lock 0 and Error status, and the out result carries
        /// a translated message with the client id, " ERR: ", the original message and the original
        /// details.
        /// </summary>
        public bool TrySetClient(Document document, int clientId, out RemoteCallResult remoteCallResult)
        {
            RemoteCallResult result = SetClientToDocument(document.Id, clientId);

            if (!result.Success)
            {
                CreateSupervisorSqlQueries().SetStatusAndLockValue(document.Id, 0, DocumentStatus.Error);

                var message = String.Format(valreza.Translation.TranslationKeys.Firma_p0_nicht_gespeichert, clientId) + " ERR: " + result.Message;

                remoteCallResult = new RemoteCallResult(CallReturnValue.Error, message, result.Details);

                return false;
            }
            else
            {
                remoteCallResult = result;

                return true;
            }
        }

        /// <summary>
        /// Supplier assignment goes through the sender path, so a supplierId of 0 or less clears
        /// the sender.
        /// </summary>
        public override RemoteCallResult SetSupplierToDocument(string documentId, int supplierId)
        {
            return SetSenderToDocument(documentId, supplierId);
        }

        /// <summary>
        /// Makes the given supplier the document's sender and writes sender number and name into
        /// the document row, the step containers up to NextStep and the result service. Every
        /// exception, including the OperationCanceledException for a missing or refused document,
        /// is caught and returned as an Error result with the exception's message, so nothing is
        /// thrown to the caller.
        /// </summary>
        private RemoteCallResult SetSenderToDocument(string documentId, int supplierId)
        {

            try
            {
                IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

                Document doc = documentService.GetById(documentId);

                if(doc == null)
                {
                    throw new OperationCanceledException("Can not find Document with ID= " + documentId);
                }

                RemoteCallResult remoteCallResult = new RemoteCallResult(CallReturnValue.Success, "", "");
                Supplier newSupplier = null;

                // A supplierId of zero or less means no supplier: sender number "", client id
                // Client.NonClientId, SupplierId -1 and sender name "".
                if (supplierId > 0)
                {
                    newSupplier = IoC_Kernel.Kernel.Instance.Get<ISupplierService>().GetSupplier(supplierId, false);
                }

                string newSenderNummer = newSupplier?.CustomerSupplierNumber ?? "";
                int newSenderClientId = newSupplier?.ClientId ?? Client.NonClientId;

                var newFieldValues = new Dictionary<Learning.Domain.Entities.Recognition.Field, string>();
                var newValueRows = new Dictionary<Learning.Domain.Entities.Recognition.Field, IValueRow>();
                var messageDetailFields = new Dictionary<string, string>();

                // When the supplier number marks a client, the client is set first, and a failed
                // result is returned as is before any sender value is written.
                if (OrganizationvalreZaAddressType.IsClient(newSenderNummer))
                {
                    RemoteCallResult result = SetClientToDocument(documentId, newSenderClientId);

                    if (!result.Success)
                    {
                        return result;
                    }

                    // Reread so the copy saved below and the message details carry what
                    // SetClientToDocument stored, such as the CompanyOrganizationvalreZa3 values.
                    doc = documentService.GetById(documentId);

                    messageDetailFields.Add("CompanyOrganizationvalreZa3", doc.CompanyOrganizationvalreZa3);
                    messageDetailFields.Add("CompanyOrganizationvalreZa3Text", doc.CompanyOrganizationvalreZa3Text);
                }

                FillSenderProperties(doc, newSenderNummer, newSupplier, newFieldValues, messageDetailFields);

                // The document row is saved before the step containers are written, and status and
                // lock are set back at the end or when a step fails, after
                // SetFieldValueInDocumentContainerForAllSteps may have switched them to InProcessing.
                documentService.Update(doc);

                ISupervisorSqlQueries sqlQueries = CreateSupervisorSqlQueries();

                // Passing false limits the container writes to steps up to the document's
                // NextStep; newValueRows stays empty on this path, so containers and completion
                // values take the raw strings.
                SetFieldValueInDocumentContainerForAllSteps(documentId, sqlQueries, newFieldValues, newSenderClientId, doc, false, newValueRows);

                IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
                // Without a supplier this passes null, while the document row got "".
                resultService.UpdateSenderNumber(documentId, newSupplier?.CustomerSupplierNumber);

                Profile profile = _profileService.GetDefaultProfile();
                var completionValues = GetCompletionValues(newFieldValues, newValueRows);
                // Completion values are passed with the default profile's id and the sender's
                // client id.
                resultService.SetCompletionValues(documentId, completionValues, profile.Id, newSenderClientId, true);

                sqlQueries.SetStatusAndLockValue(documentId, doc.Lock, (DocumentStatus)doc.Status);

                SetResultDetails(messageDetailFields, remoteCallResult);

                return remoteCallResult;
            }
            catch (Exception ex)
            {
                return new RemoteCallResult(CallReturnValue.Error, ex.Message, "");
            }
        }

        /// <summary>
        /// Sets SenderNumber and SupplierId (-1 without a supplier) on the document object only,
        /// and queues SupplierRefId and SenderName values for the containers and the message; the
        /// dictionaries must not already hold these keys, since Add throws on a duplicate.
        /// </summary>
        private void FillSenderProperties(Document doc, string newSenderNumber, Supplier supplier, Dictionary<Learning.Domain.Entities.Recognition.Field, string> newFieldValues, Dictionary<string, string> messageDetailFields)
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            doc.SenderNumber = newSenderNumber;

            doc.SupplierId = supplier != null ? supplier.Id : -1;

            var supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");
            var senderNameField = fieldService.GetFieldByInternalName("SenderName");

            string senderName = supplier?.Name ?? "";

            newFieldValues.Add(supplierRefIdField, newSenderNumber);
            newFieldValues.Add(senderNameField, senderName);

            messageDetailFields.Add("SenderName", senderName);
            messageDetailFields.Add("SenderNumber", newSenderNumber);

        }


        /// <summary>
        /// Returns null for a null or empty key without building a cache. Otherwise it searches the
        /// field's first value list, so the field needs at least one; the client filter is skipped
        /// when the field asks for it or the client id is Client.ValbeNorlientId.
        /// </summary>
        private ValueRow GetValueRowForCompanyField(string companyKey, int clientId, Field companyField, IValueListService valueListService)
        {
            if (string.IsNullOrEmpty(companyKey))
            {
                return null;
            }

            IDatabaseSearchCache cache = valueListService.CreateDatabaseSearchCache(companyField.ValueLists[0], false);

            var ignoreClientFilter = companyField.IgnoreClientFilter || clientId == Client.ValbeNorlientId;

            var result = cache.GetEntryByKey(companyKey, clientId, null, ignoreClientFilter);

            return result;
        }

        /// <summary>
        /// Builds one CompletionValue per field, keyed by internal name, so two fields sharing an
        /// internal name make Add throw. A non-null value row replaces the raw string as internal
        /// value and supplies its DisplayValue as text; for example SupplierRefId "4711" without a
        /// row gives internal value and text "4711", source Manually and validity SafeByUser.
        /// </summary>
        private static Dictionary<string, CompletionValue> GetCompletionValues(Dictionary<Field, string> newFieldValues, Dictionary<Field, IValueRow> newValueRows)
        {
            Dictionary<string, CompletionValue> completionValues = new Dictionary<string, CompletionValue>();

            foreach (var newFieldValue in newFieldValues)
            {
                var name = newFieldValue.Key.InternalName;
                object internalValue = newFieldValue.Value;
                string textValue = newFieldValue.Value;

                if (newValueRows != null && newValueRows.TryGetValue(newFieldValue.Key, out var newValueRow))
                {
                    if (newValueRow != null)
                    {
                        internalValue = newValueRow;
                        textValue = newValueRow.DisplayValue;
                    }
                }

                var completionValue = CreateCompletionValue(name, internalValue, name, textValue);

                completionValues.Add(name, completionValue);
            }

            return completionValues;
        }

        /// <summary>
        /// Empty or whitespace text gives RecognitionSource.Unknown and ValidityContainer.Default,
        /// any other text Manually and SafeByUser; the test uses the display text, which is the
        /// row's DisplayValue when a row was given.
        /// </summary>
        private static CompletionValue CreateCompletionValue(string internalFieldName, object internalValue, string fieldName, string textValue)
        {
            var completionValue = new CompletionValue(internalFieldName, internalValue, fieldName, textValue);

            bool isEmptyValue = string.IsNullOrWhiteSpace(textValue);

            var recognitionSource = isEmptyValue ? RecognitionSource.Unknown : RecognitionSource.Manually;
            ValidityContainer validityContainer = isEmptyValue ? ValidityContainer.Default : ValidityContainer.SafeByUser;

            completionValue.Validity = validityContainer;
            completionValue.DataSource = recognitionSource;


            return completionValue;
        }

        /// <summary>
        /// Checks that the document may be changed, locks it unless it is already in processing,
        /// then rewrites each configured step container from the input station's step up to the
        /// last step. With input step 1, completion step 5 and NextStep 3, writeForAllStations true
        /// covers steps 1 to 5 and false covers 1 to 3; step numbers without configuration are
        /// skipped.
        /// </summary>
        private void SetFieldValueInDocumentContainerForAllSteps(string documentId, ISupervisorSqlQueries sqlQueries, IDictionary<Field, string> newFieldValues, int newClientId, Document doc, bool writeForAllStations = true, IDictionary<Field, IValueRow> newValueRows = null)
        {
            var processingStepConfig = WorkflowFullConfigData.GetConfigData(StationType2.Completion);

            // The check runs before any lock change, so a refused document keeps its status and
            // lock when the exception is thrown.
            if (!sqlQueries.DocumentCanOpenForDocumentMonitorChange(documentId, doc.NextStep, processingStepConfig.ProcessingStep))
            {
                throw new OperationCanceledException("Dokument ist nicht für die Bearbeitung freigegeben.");
            }

            // Documents in processing keep their status; all others are locked (1) and set to InProcessing
            // while the write runs.
            if (doc.DocumentStatus != DocumentStatus.InProcessing)
            {
                sqlQueries.SetStatusAndLockValue(documentId, 1, DocumentStatus.InProcessing);
            }

            WorkstationConfigData scanInData = WorkflowFullConfigData.GetConfigData(StationType2.Input);
            int lastStep = writeForAllStations ? processingStepConfig.ProcessingStep : doc.NextStep;

            try
            {
                for (int i = scanInData.ProcessingStep; i <= lastStep; i++)
                {
                    WorkstationConfigData curStationConfig = WorkflowFullConfigData.GetConfigData(i);

                    if (curStationConfig != null)
                    {
                        WriteFieldValueToDocumentContainer(documentId, doc, i, newFieldValues, newClientId, newValueRows);
                    }
                }
            }
            catch
            {
                // A failed step sets back the status and lock read before the write, so the
                // document is not left locked in processing.
                sqlQueries.SetStatusAndLockValue(documentId, doc.Lock, doc.DocumentStatus);
                throw;
            }
        }

        /// <summary>
        /// Loads the container of one step, sets every given field in it and writes it back to the
        /// same step; a null or empty dictionary is rejected before storage is touched.
        /// </summary>
        private void WriteFieldValueToDocumentContainer(string documentId, Document doc, int step, IDictionary<Field, string> newFieldValues, int clientId, IDictionary<Field, IValueRow> newValueRows = null)
        {
            if (newFieldValues == null) throw new ArgumentNullException(nameof(newFieldValues));
            if (!newFieldValues.Any()) throw new ArgumentException(nameof(newFieldValues) + " leer");

            DocumentContainer tempDocumentContainer = new DocumentContainer();

            // Asks the load for fields and line items; documentId must parse as a GUID or
            // Guid.Parse throws FormatException.
            tempDocumentContainer.Header.ItemizedMemberList = RelevantDocumentData.Fields | RelevantDocumentData.LineItems;

            tempDocumentContainer.Header.DocumentId = Guid.Parse(documentId);
            tempDocumentContainer.Header.StorageLocation = doc.StorageLocation;

            try
            {
                // Each storage and filling stage logs its exception with a stage label and
                // rethrows it, so callers such as SetFieldValueInDocumentContainerForAllSteps
                // still get the original error and can set back status and lock.
                _storage.LoadDocument(ref tempDocumentContainer, step);
            }
            catch (Exception ex)
            {
                _log.Error("storage laden " + ex);
                throw;
            }

            // A container loaded without a field collection stops the write with a logged
            // OperationCanceledException, before any field is touched.
            if (tempDocumentContainer.FieldCollection == null)
            {
                string errorText = "Can not WriteFieldValueToDocumentContainer(FieldCollection is empty)";

                _log.Error(errorText);
                throw new OperationCanceledException(errorText);
            }

            try
            {
                foreach (var newFieldValue in newFieldValues)
                {
                    var field = newFieldValue.Key;
                    object internalValue = newFieldValue.Value;
                    string textValue = newFieldValue.Value;

                    if (newValueRows != null && newValueRows.TryGetValue(newFieldValue.Key, out var newValueRow))
                    {
                        if (newValueRow != null)
                        {
                            internalValue = newValueRow;
                            textValue = newValueRow.DisplayValue;
                        }
                    }

                    // Emptiness is judged on the raw string, not on the row's display text, so a
                    // non-empty key counts as Manually and SafeByUser even when its row shows
                    // empty text.
                    bool isEmptyValue = string.IsNullOrWhiteSpace(newFieldValue.Value);

                    var scrBoundForResult = isEmptyValue ? RecognitionSource.Unknown : RecognitionSource.Manually;
                    ValidityContainer validityContainer = isEmptyValue ? ValidityContainer.Default : ValidityContainer.SafeByUser;

                    DocumentField dataObjectLoaded = tempDocumentContainer.GetResultByInternalName(field.InternalName);

                    // A field missing from the step is added as a new result with an empty
                    // rectangle and the given client id; an existing one is overwritten in place,
                    // and both cases set MustRunLookups.
                    if (dataObjectLoaded == null)
                    {
                        DocumentField summaryResult = field.CreateDocumentField(textValue, 1, System.Drawing.Rectangle.Empty, clientId, internalValue, validityContainer, scrBoundForResult);

                        tempDocumentContainer.AddResult(summaryResult);

                        summaryResult.MustRunLookups = true;
                    }
                    else
                    {
                        dataObjectLoaded.InternalValue = internalValue;
                        dataObjectLoaded.Text = textValue;
                        dataObjectLoaded.RecognitionSource = scrBoundForResult;
                        dataObjectLoaded.Validity = validityContainer;
                        dataObjectLoaded.MustRunLookups = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("felder füllen " + ex);
                throw;
            }

            try
            {
                // Written back for the same step it was loaded from, with the header's storage
                // location.
                _storage.WriteFieldsToStoragePath(tempDocumentContainer, "", step.ToString(), tempDocumentContainer.Header.StorageLocation, documentId);
            }
            catch (Exception ex)
            {
                _log.Error("storage schreiben " + ex);
                throw;
            }
        }
        #region LogTracking ()

        /// <summary>
        /// Writes tracking only when the profile's Enable_WriteTrackingData custom setting is true,
        /// with false passed as the default, and creates a new repository for each call; the update
        /// and delete methods below use the same gate.
        /// </summary>
        private void CreateTrackingEntry(string existingTrackingId, string docIdIn, string workstationIdIn, string curUserIn, DateTime currentTimeIn, string moduleIn)
        {
            if (! _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Enable_WriteTrackingData, false))
            {
                return;
            }

            ITrackingRepository trackingRep = CreateTrackingRepository();

            trackingRep.CreateTrackingEntry(existingTrackingId, docIdIn, workstationIdIn, curUserIn, currentTimeIn, moduleIn);
        }

        private void UpdateTrackingEntry(string existingTrackingId, string docIdIn, string workstationIdIn, string curUserIn, DateTime currentTimeIn, string moduleIn)
        {
            if (!_profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Enable_WriteTrackingData, false))
            {
                return;
            }

            ITrackingRepository trackingRep = CreateTrackingRepository();

            trackingRep.UpdateTrackingEntry(existingTrackingId, docIdIn, workstationIdIn, curUserIn, currentTimeIn, moduleIn);
        }

        private void DeleteAllTrackingEntries(string docIdIn, string moduleIn)
        {
            if (!_profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Enable_WriteTrackingData, false))
            {
                return;
            }

            ITrackingRepository trackingRep = CreateTrackingRepository();

            trackingRep.DeleteAllTrackingEntries(docIdIn, moduleIn);
        }
        #endregion

        /// <summary>
        /// Runs the sender-field rename update against the current profile and, only when it
        /// reports a change, saves the profile and reloads the learning profiles; if no field still
        /// carries an old name, nothing is saved or reloaded.
        /// </summary>
        private void RunUpdatesWithProfile()
        {
            var profileChanged = false;

            var updateSenderDocumentFieldsB20330 = new Updates.UpdateSenderDocumentFieldsB20330(_profile);
            updateSenderDocumentFieldsB20330.Execute();

            if (updateSenderDocumentFieldsB20330.ProfileChanged())
            {
                profileChanged = true;
            }

            if (profileChanged)
            {
                _profileService.Update(_profile);
                LoadLearningProfiles();
            }
        }
    }
}
